/*
 * Runs a cancellable full sync. Work requests and work orders are included by default, and
 * dismissing the progress dialog is off by default.
 */
using System.Threading;
using System.Threading.Tasks;

namespace CyveRo.Mobile.Core.Sal.Sync
{
    public interface IGlobalSyncService
    {
        Task SyncAll(CancellationToken cancellationToken, bool isSyncWR = true, bool isSyncWO = true, bool isDismissProgressDialog = false);
    }
}
