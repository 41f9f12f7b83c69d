/*
 * Compares work-request recipients only on RefRecipient, after storing both instances on the base.
 * Null on either side returns false. Subclasses can rely on the stored instances being set when
 * they read them after calling base.IsEqual.
 */
using System.Runtime.CompilerServices;
using DMA.Common.Models;
using CyveRo.Mobile.Core.Helpers;

namespace CyveRo.Mobile.Core.Sal
{
    public class RecipientComparisonService<TRecipient> : BackOfficeComparisonService<TRecipient> where TRecipient : AppWorkRequestResourceRecipientMobile
    {
        public override bool IsEqual(TRecipient currentInstance, TRecipient backOfficeInstance)
        {
            CurrentInstance = currentInstance;
            BackOfficeInstance = backOfficeInstance;
            if (BackOfficeInstance != null && CurrentInstance != null)
            {
                var result = CurrentInstance.RefRecipient.StringAreBackOfficeEqual(BackOfficeInstance.RefRecipient);
                return result;
            }
            return false;
        }
    }
}
