/*
 * Collects the outcome of syncing storage locations: ids to delete and locations to save, each
 * list read-only and starting empty.
 */
using CyveRo.Mobile.Core.Interfaces;
using CyveRo.Mobile.Core.Models;
using System.Collections.Generic;

namespace CyveRo.Mobile.Core.Sal.PaginatedSync.StorageLocations
{
    public class StorageLocationSyncItemResult : ISyncItemResult<BackOfficeStorageLocation>
    {
        public List<string> ToDelete { get; } = new List<string>();

        public List<BackOfficeStorageLocation> ToSave { get; } = new List<BackOfficeStorageLocation>();
    }
}
