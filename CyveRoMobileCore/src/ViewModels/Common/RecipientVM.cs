/*
 * Minimal base for a recipient row. It holds the recipient model privately, the right flag and
 * list layout flags, and reports changes to an optional owner callback with no arguments.
 */
using System;
using DMA.Common.Models;

namespace CyveRo.Mobile.Core.ViewModels.Common
{
    public abstract class RecipientVM
    {
        protected RecipientVM(
            Action recipientsChanged,
            ResourceWorkRequestRecipientMobile recipient,
            bool enabled)
        {
            this.recipientsChanged = recipientsChanged;
            this.recipient = recipient;
            // The right flag is fixed for the life of the row.
            this.RightEnabled = enabled;
        }

        public string Id
        {
            get
            {
                return this.recipient.Id;
            }
        }

        public bool RightEnabled { get; private set; }

        public bool IsEven { get; set; }

        public bool IsLast { get; set; }

        public string Name { get; set; }

        protected void RecipientsChanged()
        {
            // A null callback makes change reports a no-op.
            if (this.recipientsChanged != null)
            {
                this.recipientsChanged.Invoke();
            }
        }

        private readonly ResourceWorkRequestRecipientMobile recipient;
        private readonly Action recipientsChanged;
    }
}
