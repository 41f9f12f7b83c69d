/*
 * Adds no fields of its own, so the result is the base recipient copy of Id and RefRecipient,
 * which returns true when the source is non-null.
 */
using CyveRo.Mobile.Core.Models;

namespace CyveRo.Mobile.Core.Sal
{
    public class BackOfficeRecipientSyncService : RecipientSyncService<WRNewWorkRequestRecipient>
    {
        public override bool SyncBaseProperties(WRNewWorkRequestRecipient sourceInstance, WRNewWorkRequestRecipient targetInstance)
        {
            if (base.SyncBaseProperties(sourceInstance, targetInstance))
            {
                return true;
            }

            return false;
        }
    }
}
