/*
 * Paginated sync of back-office asset intervention histories. Its entry point syncs the history of
 * one asset, can show progress and can be cancelled.
 */
using CyveRo.Mobile.Core.Interfaces;
using CyveRo.Mobile.Core.Models;
using System.Threading;
using System.Threading.Tasks;

namespace CyveRo.Mobile.Core.Sal.PaginatedSync.AssetInterventionHistories
{
    public interface IAssetInterventionHistoryPaginatedSyncService : IPaginatedSyncService<BackOfficeAssetInterventionHistory, AssetInterventionHistorySyncItemResult>
    {
        Task SyncAssetInteventionHistory(string assetId, bool displayProgress, CancellationToken cancellationToken);
    }
}
