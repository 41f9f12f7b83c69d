/*
 * Tells whether a local storage location and its back-office copy match by comparing Id and Name
 * through StringHelper. IsEqual first stores both in the base properties that the helper reads,
 * and returns false if either is null.
 */
using CyveRo.Mobile.Core.Helpers;
using CyveRo.Mobile.Core.Models;

namespace CyveRo.Mobile.Core.Sal.PaginatedSync.StorageLocations
{
    public class StorageLocationComparisonService : BackOfficeComparisonService<BackOfficeStorageLocation>
    {
        public override bool IsEqual(BackOfficeStorageLocation currentInstance, BackOfficeStorageLocation backOfficeInstance)
        {
            CurrentInstance = currentInstance;
            BackOfficeInstance = backOfficeInstance;
            if (BackOfficeInstance != null && CurrentInstance != null)
            {
                return BaseIsBackOfficeEqual();
            }
            return false;
        }

        /// <summary>
        /// Unlike recipients, storage locations have no bodies, so these two fields decide
        /// equality.
        /// </summary>
        private bool BaseIsBackOfficeEqual()
        {
            return StringHelper.StringAreBackOfficeEqual(CurrentInstance.Id, BackOfficeInstance.Id)
                && StringHelper.StringAreBackOfficeEqual(CurrentInstance.Name, BackOfficeInstance.Name);
        }
    }
}
