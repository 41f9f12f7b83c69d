/*
 * Runs the work-order paginated sync as a pausable scheduler work item. Each run creates a new
 * cancellation token source and passes its token, with the work's Ticket, to SyncItems inside the
 * base ExecuteDoAsyncWork wrapper. Pause and Restart act on the base first and then on the sync
 * service, and IsPaused reports the service's state.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using CyveRo.Mobile.Core.Interfaces;
using CyveRo.Mobile.Core.Models;
using CyveRo.Mobile.Core.Sal.PaginatedSync.WorkOrders;

namespace CyveRo.Mobile.Core.Sal.Scheduler.AsyncWork
{
    public class WorkOrderSyncWork : AsyncWorkBase
    {
        private readonly IPaginatedSyncService<WorkOrder, WorkOrderSyncItemResult> paginatedSyncService;

        public WorkOrderSyncWork(IPaginatedSyncService<WorkOrder, WorkOrderSyncItemResult> workOrderPaginatedSyncService)
        {
            paginatedSyncService = workOrderPaginatedSyncService;
        }

        public override bool IsPaused => paginatedSyncService.IsPaused;

        public override async Task<bool> DoAsyncWork()
        {
            return await ExecuteDoAsyncWork(async () =>
            {
                // A new source is made per run because a cancelled source stays cancelled, so
                // reusing it would end later runs at once.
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
