/*
 * Copies Id and Name from a back-office storage location onto the local target, replacing null
 * with an empty string. It returns true after copying and false when the source is null, in which
 * case the target is left as it was.
 */
using CyveRo.Mobile.Core.Helpers;
using CyveRo.Mobile.Core.Models;

namespace CyveRo.Mobile.Core.Sal.PaginatedSync.StorageLocations
{
    public class StorageLocationSyncService : SyncWithChildsService<BackOfficeStorageLocation, StorageLocationSyncItemResult>
    {
        public override bool SyncBaseProperties(BackOfficeStorageLocation sourceInstance, BackOfficeStorageLocation targetInstance, StorageLocationSyncItemResult syncResult)
        {
            SourceInstance = sourceInstance;
            TargetInstance = targetInstance;
            if (SourceInstance != null)
            {
                TargetInstance.Id = SourceInstance.Id ?? string.Empty;
                TargetInstance.Name = SourceInstance.Name ?? string.Empty;
                return true;
            }

            return false;
        }
    }
}
