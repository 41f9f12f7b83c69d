/*
 * Runs the back-office work-request paginated sync as a pausable scheduler work item. Each run
 * creates a new cancellation token source and hands its token and the Ticket to SyncItems inside
 * ExecuteDoAsyncWork. Pause and Restart call the base first and then forward to the sync service,
 * whose own state IsPaused returns.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using CyveRo.Mobile.Core.Interfaces;
using CyveRo.Mobile.Core.Models;
using CyveRo.Mobile.Core.Sal.PaginatedSync.WorkRequests;

namespace CyveRo.Mobile.Core.Sal.Scheduler.AsyncWork
{
    public class WorkRequestSyncWork : AsyncWorkBase
    {
        private readonly IPaginatedSyncService<BackOfficeWorkRequest, WorkRequestSyncItemResult> paginatedSyncService;

        public WorkRequestSyncWork(IPaginatedSyncService<BackOfficeWorkRequest, WorkRequestSyncItemResult> paginatedSyncService)
        {
            this.paginatedSyncService = paginatedSyncService;
        }

        public override bool IsPaused => paginatedSyncService.IsPaused;

        public override async Task<bool> DoAsyncWork()
        {
            return await ExecuteDoAsyncWork(async () =>
            {
                // A fresh source per run, since a token from a cancelled earlier source would
                // cancel this sync immediately.
                cancellationTokenSource = new CancellationTokenSource();

                await paginatedSyncService.SyncItems(Ticket, cancellationTokenSource.Token);

                return true;
            });
        }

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
