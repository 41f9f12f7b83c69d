/*
 * Fits asset storage and web-service addresses into the inherited paginated sync. The overrides
 * supply the count and page URLs from typeToUrlService, read local assets with their children from
 * dbService, delete assets by id, and store each AssetSyncItemResult batch. SaveSyncResult writes
 * a batch inside one dbService transaction: it saves assets, then deletes assets and their child
 * rows, removing downloaded attachment files from the device before their rows. A failure at any
 * step rolls back the transaction and passes the exception on.
 */
using CyveRo.Mobile.Core.Helpers;
using CyveRo.Mobile.Core.Interfaces;
using CyveRo.Mobile.Core.Models;
using MvvmCross.Base;
using MvvmCross.Logging;
using MvvmCross.Plugin.Messenger;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace CyveRo.Mobile.Core.Sal.PaginatedSync.Assets
{
    public class AssetPaginatedSyncService : PaginatedSyncService<BackOfficeAsset, AssetSyncItemResult>
    {
        /// <summary>
        /// Asset sync runs with progress display turned off.
        /// </summary>
        protected override bool DisplayProgress { get; set; } = false;

        private readonly IDBService dbService;
        private readonly ITypeToUrlService typeToUrlService;
        private readonly ILoadAndSaveFile loadAndSaveFile;

        public AssetPaginatedSyncService(
            IDeltaSyncService<BackOfficeAsset> deltaSyncService,
            IBackOfficeComparisonService<BackOfficeAsset> backOfficeComparison,
            ISyncWithChildsService<BackOfficeAsset, AssetSyncItemResult> syncService,
            IBackOfficeComFactory backOfficeComFactory,
            IProgressView progressView,
            IMvxLogProvider mvxLogProvider,
            IMvxMessenger mvxMessenger,
            ITypeToUrlService typeToUrlService,
            IDBService dbService,
            IMvxMainThreadAsyncDispatcher mvxMainThreadAsyncDispatcher,
            ILoadAndSaveFile loadAndSaveFile)
            : base(deltaSyncService, backOfficeComparison, syncService, backOfficeComFactory, progressView, mvxLogProvider, mvxMainThreadAsyncDispatcher, mvxMessenger)
        {
            this.typeToUrlService = typeToUrlService;
            this.dbService = dbService;
            this.loadAndSaveFile = loadAndSaveFile;
        }

        protected override bool CanSyncDiff => true;

        protected override int PageSize => NumericHelper.PaginatedSyncPageSize;
        protected override bool Paginated => true;

        #region Delta

        protected override async Task DeleteItems(IList<string> ids)
        {
            await dbService.DeleteAssetsAsync(ids);
        }

        protected override Uri GetItemCountUrl(DateTime notModifiedAfterDate)
        {
            return typeToUrlService.WSAssetCount(notModifiedAfterDate);
        }

        /// <summary>
        /// ToDictionary throws if two assets share an Id or an Id is null, so each local asset Id
        /// must appear once.
        /// </summary>
        protected override async Task<IDictionary<string, BackOfficeAsset>> GetItemsWithChilds()
        {
            IList<BackOfficeAsset> assets = await dbService.GetAssetsWithChilds();
            return assets.ToDictionary(x => x.Id);
        }

        /// <summary>
        /// The date, start and count are passed unchanged to typeToUrlService, which builds the
        /// whole page URL.
        /// </summary>
        protected override Uri GetItemUrl(DateTime notModifiedAfterDate, int start, int count)
        {
            Uri uri = typeToUrlService.WSAsset(notModifiedAfterDate, start, count);
            return uri;
        }

        protected override async Task<BackOfficeAsset> GetItemWithChilds(string id)
        {
            BackOfficeAsset asset = await dbService.GetAssetWithChilds(id);
            return asset;
        }

        /// <summary>
        /// The transaction opens before any write, so the batch commits or rolls back together.
        /// Each branch is skipped when its list is null or empty, because null?.Count() &gt; 0
        /// evaluates to false.
        /// </summary>
        protected override async Task SaveSyncResult(AssetSyncItemResult syncItemResult)
        {
            dbService.StartTransaction();

            try
            {
                if (syncItemResult.ToSave?.Count() > 0)
                {
                    MvxLog.Trace("Will save {0} BackOfficeAsset", syncItemResult.ToSave.Count);
                    await dbService.SaveAssetsAsync(syncItemResult.ToSave);
                }
                if (syncItemResult.ToDelete?.Count() > 0)
                {
                    MvxLog.Trace("Will Delete {0} BackOfficeAsset", syncItemResult.ToDelete.Count);
                    await dbService.DeleteAssetsAsync(syncItemResult.ToDelete);
                }
                if (syncItemResult.ToDeleteBodies?.Count() > 0)
                {
                    MvxLog.Trace("Will Delete {0} BackOfficeAssetBody", syncItemResult.ToDeleteBodies.Count);
                    await dbService.DeleteItemsAsync(syncItemResult.ToDeleteBodies);
                }
                if (syncItemResult.ToDeleteFiles?.Count() > 0)
                {
                    MvxLog.Trace("Will Delete {0} BackOfficeAssetFile", syncItemResult.ToDeleteFiles.Count);

                    // Only downloaded files with a name are taken. For example, three entries
                    // where one is not downloaded and one has an empty FileName pass a single name
                    // to DeleteFiles.
                    List<string> files = syncItemResult.ToDeleteFiles
                        .Where(x => x.IsDownloaded && !string.IsNullOrEmpty(x.FileName))
                        .Select(x => x.FileName)
                        .ToList();
                    // The device files are deleted before their rows. This call goes to
                    // loadAndSaveFile rather than dbService, so it is outside the dbService steps
                    // that the transaction wraps.
                    await loadAndSaveFile.DeleteFiles(files);

                    await dbService.DeleteItemsAsync(syncItemResult.ToDeleteFiles);
                }
                // Meter inputs are deleted before meters, and measure inputs before measures
                // below; keep that order when adding steps.
                if (syncItemResult.ToDeleteMeterInputs?.Count() > 0)
                {
                    MvxLog.Trace("Will Delete {0} BackOfficeAssetMeterInput", syncItemResult.ToDeleteMeterInputs.Count);
                    await dbService.DeleteItemsAsync(syncItemResult.ToDeleteMeterInputs);
                }
                if (syncItemResult.ToDeleteMeters?.Count() > 0)
                {
                    MvxLog.Trace("Will Delete {0} BackOfficeAssetMeter", syncItemResult.ToDeleteMeters.Count);
                    await dbService.DeleteItemsAsync(syncItemResult.ToDeleteMeters);
                }
                if (syncItemResult.ToDeleteMeasureInputs?.Count() > 0)
                {
                    MvxLog.Trace("Will Delete {0} BackOfficeAssetMeasureInput", syncItemResult.ToDeleteMeasureInputs.Count);
                    await dbService.DeleteItemsAsync(syncItemResult.ToDeleteMeasureInputs);
                }
                if (syncItemResult.ToDeleteMeasures?.Count() > 0)
                {
                    MvxLog.Trace("Will Delete {0} BackOfficeAssetMeasure", syncItemResult.ToDeleteMeasures.Count);
                    await dbService.DeleteItemsAsync(syncItemResult.ToDeleteMeasures);
                }

                // Any exception above skips this commit and rolls the transaction back.
                dbService.Commit();
            }
            catch
            {
                // The bare throw rethrows the original exception with its stack trace after the
                // rollback.
                dbService.RollBack();
                throw;
            }
        }

        #endregion
    }
}
