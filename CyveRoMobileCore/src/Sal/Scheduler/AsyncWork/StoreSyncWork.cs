/*
 * Runs the store synchronization through the paginated sync service, passing this work's ticket
 * and a fresh cancellation token on each run. Pause and restart keep the base no-op defaults.
 */
using System;
using System.Threading.Tasks;
using CyveRo.Mobile.Core.Interfaces;
using CyveRo.Mobile.Core.Models;
using CyveRo.Mobile.Core.Sal.PaginatedSync.Stores;

namespace CyveRo.Mobile.Core.Sal.Scheduler.AsyncWork
{
    public class StoreSyncWork : AsyncWorkBase
    {
        private readonly IPaginatedSyncService<BackOfficeStore, StoreSyncItemResult> storeSyncService;

        public StoreSyncWork(
           IPaginatedSyncService<BackOfficeStore, StoreSyncItemResult> storeSyncService) =>
            this.storeSyncService = storeSyncService;

        public override async Task<bool> DoAsyncWork()
        {
            return await ExecuteDoAsyncWork(async () =>
            {
                // Stored in the base field so Cancel and Dispose can reach it during the sync.
                cancellationTokenSource = new System.Threading.CancellationTokenSource();
                await storeSyncService.SyncItems(Ticket, cancellationTokenSource.Token);
                return true;
            });
        }
    }
}
