/*
 * Plugs asset families into the generic PaginatedSyncService. It supplies the download URL, and it
 * reads and deletes local families through IDBService. Paging and diff syncing are both switched
 * off, so the whole list comes from one URL. SaveSyncResult applies saves, family deletions and
 * removed-body deletions in one database transaction, and rolls back and rethrows on any failure.
 */
using System;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Linq;
using CyveRo.Mobile.Core.Helpers;
using CyveRo.Mobile.Core.Models;
using CyveRo.Mobile.Core.Interfaces;
using MvvmCross.Logging;
using MvvmCross.Plugin.Messenger;
using MvvmCross.Base;

namespace CyveRo.Mobile.Core.Sal.PaginatedSync.AssetFamilies
{
	public class AssetFamilyPaginatedSyncService :
		PaginatedSyncService<BackOfficeAssetFamily, AssetFamilySyncItemResult>
	{
		private readonly IDBService dbService;
		private readonly ITypeToUrlService typeToUrlService;

		protected override bool DisplayProgress { get; set; } = false;

		public AssetFamilyPaginatedSyncService(IDeltaSyncService<BackOfficeAssetFamily> deltaSyncService,
											   IBackOfficeComparisonService<BackOfficeAssetFamily> backOfficeComparison,
											   ISyncWithChildsService<BackOfficeAssetFamily, AssetFamilySyncItemResult> syncService,
											   IBackOfficeComFactory backOfficeComFactory,
											   IProgressView progressView,
											   IMvxLogProvider mvxLogProvider,
                                               ITypeToUrlService typeToUrlService,
											   IMvxMessenger mvxMessenger,
                                               IDBService dbService,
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
		protected override int PageSize => NumericHelper.PaginatedSyncPageSize;
        protected override bool Paginated => false;

		protected override async Task DeleteItems(IList<string> ids)
		{
			await dbService.DeleteAssetFamiliesAsync(ids);
		}

		protected override async Task<IDictionary<string, BackOfficeAssetFamily>> GetItemsWithChilds()
		{
			var AssetFamilys = await dbService.GetAssetFamiliesWithChilds();
			// ToDictionary throws ArgumentException if two stored families share an Id.
			return AssetFamilys.ToDictionary(x => x.Id);
		}

		/// <summary>
		/// Never called: this list is not paginated, so no item count is asked for.
		/// </summary>
		protected override Uri GetItemCountUrl(DateTime notModifiedAfterDate) => throw new NotSupportedException();

		protected override Uri GetItemUrl(DateTime notModifiedAfterDate, int start, int count)
		{
            // The date, start and count arguments are ignored, and the full family URL is always
            // returned, which fits Paginated being false.
            var uri = typeToUrlService.GetFullUrl<BackOfficeAssetFamily>();
			return uri;
		}

		protected override async Task<BackOfficeAssetFamily> GetItemWithChilds(string id)
		{
			var item = await dbService.GetAssetFamilyWithChilds(id);
			return item;
		}

		protected override async Task SaveSyncResult(AssetFamilySyncItemResult syncItemResult)
		{
			// A null result does nothing and opens no transaction.
			if (syncItemResult == null)
				return;

			dbService.StartTransaction();

			try
			{
				// ?.Count > 0 is false for both a null and an empty list, so each step runs only
				// when it has entries.
				if (syncItemResult.ToSave?.Count > 0)
				{
					MvxLog.Trace("Will save {0} BackOfficeAssetFamily", syncItemResult.ToSave.Count);
					await dbService.SaveAssetFamiliesAsync(syncItemResult.ToSave);
				}

				if (syncItemResult.ToDelete?.Count > 0)
				{
					MvxLog.Trace("Will Delete {0} BackOfficceAssetFamily", syncItemResult.ToDelete.Count);
					await dbService.DeleteAssetFamiliesAsync(syncItemResult.ToDelete);
				}

				if (syncItemResult.ToDeleteBodies?.Count > 0)
				{
					MvxLog.Trace("Will Delete {0} BackOfficeAssetFamilyBody", syncItemResult.ToDeleteBodies.Count);
					// Bodies that AssetFamilySyncService took out of families are deleted here as
					// plain items, in the same transaction as the family saves.
					await dbService.DeleteItemsAsync(syncItemResult.ToDeleteBodies);
				}

				dbService.Commit();
			}
			catch
			{
				// Any failure undoes all three steps and rethrows to the caller.
				dbService.RollBack();
				throw;
			}
		}
	}
}
