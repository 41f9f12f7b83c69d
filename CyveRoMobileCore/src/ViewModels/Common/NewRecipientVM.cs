/*
 * A recipient line for a new work request that can be deleted by swipe and can start a code scan.
 * Scanning is handed to an owner callback, which receives the typed recipient.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using DMA.Common.Models;
using CyveRo.Mobile.Core.Models;
using MvvmCross.Commands;

namespace CyveRo.Mobile.Core.ViewModels.Common
{
    public class NewRecipientVM<T> : RecipientVM, ISwipeToDeleteVMLine
        where T : WRNewWorkRequestRecipient
    {
        public NewRecipientVM(
            Action raisePropertyChanged,
            T recipient,
            Func<T, Task> flashCodeAsync,
            bool enabled)
            : base(raisePropertyChanged, recipient, enabled)
        {
            // Kept with its specific type T because the base stores it privately under its wider
            // type, and the callback needs T.
            this.recipient = recipient;
            this.flashCodeAsync = flashCodeAsync;
        }

        public ICommand DeleteCommand { get; set; }

        public IMvxCommand FlashCodeCommand
        {
            get
            {
                // Built once on first access and reused.
                this.flashCodeCommand = this.flashCodeCommand ?? new MvxAsyncCommand(this.ExecuteFlashCodeAsync);
                return this.flashCodeCommand;
            }
        }

        private async Task ExecuteFlashCodeAsync()
        {
            // Does nothing when no scan callback was supplied.
            if (this.flashCodeAsync != null)
            {
                await this.flashCodeAsync.Invoke(this.recipient);
            }
        }

        public bool CanDelete()
        {
            // Unlike part and technician lines there is no achieved check here; only the right
            // flag decides.
            return this.RightEnabled;
        }

        private readonly Func<T, Task> flashCodeAsync;

        private readonly T recipient;

        private MvxAsyncCommand flashCodeCommand;
    }
}
