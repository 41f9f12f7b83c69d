/*
 * Pulls inventory data through the inventory sync service, passing a token that the base Cancel
 * can trigger; a thrown exception is flagged by the base and rethrown.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using CyveRo.Mobile.Core.Interfaces;

namespace CyveRo.Mobile.Core.Sal.Scheduler.AsyncWork
{
    public class InventorySyncWork : AsyncWorkBase
    {
        private readonly IBoiSyncService boiSyncService;

        public InventorySyncWork(IBoiSyncService boiSyncService)
            : base() =>
            this.boiSyncService = boiSyncService;

        public override async Task<bool> DoAsyncWork()
        {
            return await ExecuteDoAsyncWork(async () =>
            {
                // Created before the call, so a Cancel issued during the sync reaches this run.
                cancellationTokenSource = new System.Threading.CancellationTokenSource();
                await boiSyncService.SyncItemsAsync(cancellationTokenSource.Token);
                return true;
            });
        }
    }
}
