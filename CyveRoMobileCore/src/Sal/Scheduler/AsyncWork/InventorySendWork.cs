/*
 * Sends pending inventory reports through the inventory sync service and marks itself as a send
 * work when constructed.
 */
using System;
using System.Threading.Tasks;
using CyveRo.Mobile.Core.Interfaces;

namespace CyveRo.Mobile.Core.Sal.Scheduler.AsyncWork
{
    public class InventorySendWork : AsyncWorkBase
    {
        private readonly IBoiSyncService boiSyncService;

        public InventorySendWork(IBoiSyncService boiSyncService)
            : base()
        {
            // IsSend defaults to false in the base, so only send works set it.
            IsSend = true;
            this.boiSyncService = boiSyncService;
        }

        public override async Task<bool> DoAsyncWork()
        {
            return await ExecuteDoAsyncWork(async () =>
            {
                cancellationTokenSource = new System.Threading.CancellationTokenSource();
                SendResult sendResult = await boiSyncService.SendInventoryReportsAsync();
                // Any completed send counts as success; failures show only as exceptions, which
                // ExecuteDoAsyncWork flags and rethrows.
                return true;
            });
        }
    }
}
