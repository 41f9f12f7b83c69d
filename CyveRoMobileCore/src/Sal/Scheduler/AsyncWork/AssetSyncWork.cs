/*
 * Runs the asset synchronization as a work item that can be paused. DoAsyncWork hands this work's
 * ticket and a fresh cancellation token to the injected paginated sync service. Pause and Restart
 * run the base step first and then forward to that service, and IsPaused reports the service's own
 * state.
 */
using System;
using System.Threading.Tasks;
using CyveRo.Mobile.Core.Interfaces;
using CyveRo.Mobile.Core.Models;
using CyveRo.Mobile.Core.Sal.PaginatedSync.Assets;

namespace CyveRo.Mobile.Core.Sal.Scheduler.AsyncWork
{
    public class AssetSyncWork : AsyncWorkBase
    {
        private readonly IPaginatedSyncService<BackOfficeAsset, AssetSyncItemResult> paginatedSyncService;

        public AssetSyncWork(IPaginatedSyncService<BackOfficeAsset, AssetSyncItemResult> assetPaginatedSyncService) =>
            paginatedSyncService = assetPaginatedSyncService;


        public ICheckAuthService CheckAuthService { get; }

        public override bool IsPaused => paginatedSyncService.IsPaused;

        public override async Task<bool> DoAsyncWork()
        {
            return await ExecuteDoAsyncWork(async () =>
            {
                // A new source is created on each run, so the base Cancel reaches the run in
                // progress.
                cancellationTokenSource = new System.Threading.CancellationTokenSource();
                await paginatedSyncService.SyncItems(Ticket, cancellationTokenSource.Token);
                return true;
            });
        }
        /// <summary>
        /// Overrides the base default of false, so Pause here also pauses the sync service.
        /// </summary>
        public override bool IsPausable()
        {
            return true;
        }

        public override async Task Pause()
        {
            await base.Pause();
            await paginatedSyncService.Pause();
        }

        public override void Restart()
        {
            base.Restart();
            paginatedSyncService.Restart();
        }
    }
}
