/*
 * Copies the part reference, location name, inventory reference and reading quantity from one
 * back-office inventory part onto another. A null source returns false and leaves the target
 * unchanged.
 */
using CyveRo.Mobile.Core.Models;

namespace CyveRo.Mobile.Core.Sal
{
    public class BackOfficeInventoryPartSyncService : SyncService<BackOfficeInventoryPart>
    {
        public override bool SyncBaseProperties(BackOfficeInventoryPart sourceInstance, BackOfficeInventoryPart targetInstance)
        {
            SourceInstance = sourceInstance;
            TargetInstance = targetInstance;

            // A non-null source requires a non-null target, because the target is written without
            // a check.
            if (SourceInstance != null)
            {
                TargetInstance.RefPart = SourceInstance.RefPart;
                TargetInstance.LocationName = SourceInstance.LocationName;
                TargetInstance.RefBackOfficeInventory = SourceInstance.RefBackOfficeInventory;
                TargetInstance.ReadingQuantity = SourceInstance.ReadingQuantity;

                return true;
            }
            return false;
        }
    }
}
