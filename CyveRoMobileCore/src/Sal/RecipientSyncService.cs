/*
 * Base copy for recipient types, used by the back-office recipient service. It copies Id and
 * RefRecipient and turns a null Id into string.Empty. False means the source was null and nothing
 * was written.
 */
using DMA.Common.Models;

namespace CyveRo.Mobile.Core.Sal
{
    public abstract class RecipientSyncService<TRecipient> : SyncService<TRecipient>
        where TRecipient: AppWorkRequestResourceRecipientMobile
    {
        public override bool SyncBaseProperties(TRecipient sourceInstance, TRecipient targetInstance)
        {
            SourceInstance = sourceInstance;
            TargetInstance = targetInstance;

            if (SourceInstance != null)
            {
                TargetInstance.Id = SourceInstance.Id ?? string.Empty;
                TargetInstance.RefRecipient = SourceInstance.RefRecipient;

                return true;
            }
            return false;
        }
    }
}
