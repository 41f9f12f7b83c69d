/*
 * Runs the storage location synchronization through the paginated sync service, passing this
 * work's ticket and a cancellation token created for each run. It keeps the base pause and restart
 * defaults, so it cannot be paused, and the base flags any thrown exception before rethrowing it.
 */
using System;
using CyveRo.Mobile.Core.Interfaces;
using CyveRo.Mobile.Core.Models;
using CyveRo.Mobile.Core.Sal.PaginatedSync.StorageLocations;
using System.Threading.Tasks;

namespace CyveRo.Mobile.Core.Sal.Scheduler.AsyncWork
{
    public class StorageLocationSyncWork : AsyncWorkBase
    {
        private readonly IPaginatedSyncService<BackOfficeStorageLocation, StorageLocationSyncItemResult> storageLocationPaginatedSyncService;

        public StorageLocationSyncWork(IPaginatedSyncService<BackOfficeStorageLocation, StorageLocationSyncItemResult> storageLocationPaginatedSyncService) =>
            this.storageLocationPaginatedSyncService = storageLocationPaginatedSyncService;

        public override async Task<bool> DoAsyncWork()
        {
            return await ExecuteDoAsyncWork(async () =>
            {
                // Replaces the stored source so the base Cancel targets this run.
                cancellationTokenSource = new System.Threading.CancellationTokenSource();
                await storageLocationPaginatedSyncService.SyncItems(Ticket, cancellationTokenSource.Token);
                return true;
            });
        }
    }
}
