/*
 * Runs the part synchronization through the paginated sync service with this work's ticket and a
 * per-run cancellation token. Unlike the asset work, it keeps the base defaults, so it reports
 * that it cannot be paused.
 */
using System;
using System.Threading.Tasks;
using CyveRo.Mobile.Core.Interfaces;
using CyveRo.Mobile.Core.Models;
using CyveRo.Mobile.Core.Sal.PaginatedSync.Parts;

namespace CyveRo.Mobile.Core.Sal.Scheduler.AsyncWork
{
    public class PartSyncWork : AsyncWorkBase
    {
        private readonly IPaginatedSyncService<BackOfficePart, PartSyncItemResult> partPaginatedSyncService;

        public PartSyncWork(
           IPaginatedSyncService<BackOfficePart, PartSyncItemResult> partPaginatedSyncService) =>
            this.partPaginatedSyncService = partPaginatedSyncService;

        public override async Task<bool> DoAsyncWork()
        {
            return await ExecuteDoAsyncWork(async () =>
            {
                cancellationTokenSource = new System.Threading.CancellationTokenSource();
                // The ticket is fixed at construction, so every run of this instance passes the
                // same value.
                await partPaginatedSyncService.SyncItems(Ticket, cancellationTokenSource.Token);
                return true;
            });
        }
    }
}
