/*
 * Syncs the intervention history of one asset through the generic PaginatedSyncService.
 * SyncAssetInteventionHistory stores the asset id in a field and then calls SyncItems. The count
 * URL, the page URLs, the local query and the saved items all read that field, so it has to be set
 * before the sync starts. Pages are sized by
 * NumericHelper.PaginatedSyncAssetInterventionHistoryPageSize, and each result is written in one
 * database transaction.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

using System.Collections.Generic;
using System.Linq;

using CyveRo.Mobile.Core.Helpers;
using CyveRo.Mobile.Core.Models;
using CyveRo.Mobile.Core.Interfaces;
using MvvmCross.Logging;
using MvvmCross.Plugin.Messenger;
using MvvmCross.Base;

namespace CyveRo.Mobile.Core.Sal.PaginatedSync.AssetInterventionHistories
{
	public class AssetInterventionHistoryPaginatedSyncService :
		PaginatedSyncService<BackOfficeAssetInterventionHistory,
							 AssetInterventionHistorySyncItemResult>,
		IAssetInterventionHistoryPaginatedSyncService
    {
        private readonly IDBService dbService;
		private readonly ITypeToUrlService typeToUrlService;
		/// <summary>
		/// Set only by SyncAssetInteventionHistory, and null until the first call.
		/// </summary>
		private string assetId;

		protected override bool DisplayProgress { get; set; } = false;

		public AssetInterventionHistoryPaginatedSyncService(IDeltaSyncService<BackOfficeAssetInterventionHistory> deltaSyncService,
															IBackOfficeComparisonService<BackOfficeAssetInterventionHistory> backOfficeComparison,
															ISyncWithChildsService<BackOfficeAssetInterventionHistory,
																				   AssetInterventionHistorySyncItemResult> syncService,
															IBackOfficeComFactory backOfficeComFactory,
															IProgressView progressView,
															IMvxLogProvider mvxLogProvider,
                                                            ITypeToUrlService typeToUrlService,
                                                            IDBService dbService,
															IMvxMessenger mvxMessenger,
															IMvxMainThreadAsyncDispatcher mvxMainThreadAsyncDispatcher) :
			base(deltaSyncService,
				 backOfficeComparison,
				 syncService,
				 backOfficeComFactory,
				 progressView,
				 mvxLogProvider,
				 mvxMainThreadAsyncDispatcher,
				 mvxMessenger)
		{
            this.typeToUrlService = typeToUrlService;
			this.dbService = dbService;
		}

		protected override bool CanSyncDiff => false;
		protected override int PageSize => NumericHelper.PaginatedSyncAssetInterventionHistoryPageSize;
        protected override bool Paginated => true;

		public async Task SyncAssetInteventionHistory(string assetId, bool displayProgress, CancellationToken cancellationToken)
		{
			// An empty id is also rejected with ArgumentNullException.
			if (string.IsNullOrEmpty(assetId))
				throw new ArgumentNullException(nameof(assetId));

			this.assetId = assetId;
			await SyncItems(displayProgress, cancellationToken);
		}

		protected override async Task DeleteItems(IList<string> ids)
		{
			await dbService.DeleteItemsAsync<BackOfficeAssetInterventionHistory>(ids);
		}

		protected override Uri GetItemCountUrl(DateTime notModifiedAfterDate)
		{
			// The date is ignored; the count covers only the stored asset.
			var uri = typeToUrlService.WSAssetInterventionHistoryCount(assetId);
			return uri;
		}

		protected override async Task<IDictionary<string, BackOfficeAssetInterventionHistory>> GetItemsWithChilds()
		{
			// Local rows are filtered by the stored assetId, and ToDictionary throws if two of
			// them share an Id.
			var assetInterventionHistories = await dbService.GetItemsWhereAsync<BackOfficeAssetInterventionHistory>(x => x.AssetId == assetId);
			return assetInterventionHistories.ToDictionary(x => x.Id);
		}

		protected override Uri GetItemUrl(DateTime notModifiedAfterDate, int start, int count)
		{
			// The start and count values are passed on to the URL, while the date is not.
			var uri = typeToUrlService.WSAssetInterventionHistory(assetId, start, count);
			return uri;
		}

		protected override async Task<BackOfficeAssetInterventionHistory> GetItemWithChilds(string id)
		{
			var item = await dbService.GetItemAsync<BackOfficeAssetInterventionHistory>(id);
			return item;
		}

		protected override async Task SaveSyncResult(AssetInterventionHistorySyncItemResult syncItemResult)
		{
			if (syncItemResult == null)
				return;

			dbService.StartTransaction();

			try
			{
				if (syncItemResult.ToSave?.Count > 0)
				{
					// Each item is stamped with the stored asset id before saving, because
					// AssetInterventionHistorySyncService does not copy AssetId and the local
					// query above filters on it.
					foreach (var interv in syncItemResult.ToSave)
						interv.AssetId = assetId;

					MvxLog.Trace("Will save {0} BackOfficeAssetInterventionHistory", syncItemResult.ToSave.Count);
					await dbService.SaveItemsAsync(syncItemResult.ToSave);
				}

				if (syncItemResult.ToDelete?.Count > 0)
				{
					MvxLog.Trace("Will Delete {0} BackOfficceAssetInterventionHistory", syncItemResult.ToDelete.Count);
					await dbService.DeleteItemsAsync<BackOfficeAssetInterventionHistory>(syncItemResult.ToDelete);
				}

				dbService.Commit();
			}
			catch
			{
				// Undoes both the saves and the deletions, then rethrows.
				dbService.RollBack();
				throw;
			}
		}
	}
}
