/*
 * Runs a full back-office synchronisation in a fixed order. Asset, work request and work order
 * syncs are queued through the scheduler service, then parts, stores and storage locations are
 * synced in turn through their paginated sync services. Feature switches from the control service
 * and the back-office global sync parameters decide which steps run. One cancellation token is
 * checked after every step, and a cancelled run returns at once, leaving the progress view shown.
 * The shared progress view is opened at the start and hidden at the end only when the caller asks
 * for it.
 */
using System;

namespace CyveRo.Mobile.Core.Sal.Sync
{
    using System.Threading;
    using System.Threading.Tasks;
    using DMA.Common.Enums;
    using CyveRo.Mobile.Core.Interfaces;
    using CyveRo.Mobile.Core.Models;
    using CyveRo.Mobile.Core.Sal.PaginatedSync.Parts;
    using CyveRo.Mobile.Core.Sal.PaginatedSync.Stores;
    using CyveRo.Mobile.Core.Sal.PaginatedSync.StorageLocations;
    using Scheduler;
    using AsyncWork = CyveRo.Mobile.Core.Sal.Scheduler.AsyncWork;

    public class GlobalSyncService : IGlobalSyncService
    {
        private readonly IBackOfficeParametersService backOfficeParametersService;
        private readonly INewControlService newControlService;
        private readonly IPaginatedSyncService<BackOfficePart, PartSyncItemResult> partPaginatedSyncService;
        private readonly IProgressView progressView;
        private readonly ISchedulerService schedulerService;
        private readonly IPaginatedSyncService<BackOfficeStorageLocation, StorageLocationSyncItemResult> storageLocationSyncService;
        private readonly IPaginatedSyncService<BackOfficeStore, StoreSyncItemResult> storeSyncService;
        private readonly ITranslationsService translationsService;

        public GlobalSyncService(IBackOfficeParametersService backOfficeParametersService,
               INewControlService newControlService,
               IPaginatedSyncService<BackOfficePart, PartSyncItemResult> partPaginatedSyncService,
              IProgressView progressView,
               IPaginatedSyncService<BackOfficeStore, StoreSyncItemResult> storeSyncService,
               IPaginatedSyncService<BackOfficeStorageLocation, StorageLocationSyncItemResult> storageLocationSyncService,
               ITranslationsService translationsService,
               ISchedulerService schedulerService)
        {
            this.backOfficeParametersService = backOfficeParametersService;
            this.newControlService = newControlService;
            this.partPaginatedSyncService = partPaginatedSyncService;
            this.progressView = progressView;
            this.storeSyncService = storeSyncService;
            this.storageLocationSyncService = storageLocationSyncService;
            this.translationsService = translationsService;
            this.schedulerService = schedulerService;
        }

        /// <summary>
        /// The WR and WO flags let a caller skip those syncs even when their feature is enabled.
        /// isDismissProgressDialog defaults to false, so by default the progress view stays up
        /// after a completed run.
        /// </summary>
        public async Task SyncAll(CancellationToken cancellationToken, bool isSyncWR = true, bool isSyncWO = true, bool isDismissProgressDialog = false)
        {
            progressView.ShowProgressView(translationsService.GetLabel(Label.Syncing));

            // Asset sync is requested unconditionally, with null as the second argument and this
            // class's name as the third, and the request call is not awaited here.
            schedulerService.RequestSync(AsyncWork.AsyncWorkType.AssetSync, null, GetType().Name);
            if (cancellationToken.IsCancellationRequested) return;
            if (isSyncWR && newControlService.GetControlInfoGeneral(ControlIdentifier.ActiveWRFeature).Enabled)
            {
                schedulerService.RequestSync(AsyncWork.AsyncWorkType.WorkRequestSync, null, GetType().Name);
                if (cancellationToken.IsCancellationRequested) return;
            }
            if (isSyncWO && newControlService.GetControlInfoGeneral(ControlIdentifier.ActiveWOFeature).Enabled)
            {
                schedulerService.RequestSync(AsyncWork.AsyncWorkType.WorkOrderSync, null, GetType().Name);
                if (cancellationToken.IsCancellationRequested) return;
            }
            // The part, store and storage location steps all hang off this single condition: both
            // the part feature and the IsSyncParts parameter must be on, or none of the three
            // runs.
            if (newControlService.GetControlInfoGeneral(ControlIdentifier.ActivePartFeature).Enabled && backOfficeParametersService.GetGlobalSyncParameters().IsSyncParts)
            {
                // Each paginated service gets its own progress title before its sync, and each
                // sync is awaited, so the three run strictly one after another.
                partPaginatedSyncService.ShowNewProgressView(translationsService.GetLabel(Label.SyncingEquipement));
                await partPaginatedSyncService.SyncItems(cancellationToken);
                if (cancellationToken.IsCancellationRequested) return;

                storeSyncService.ShowNewProgressView(translationsService.GetLabel(Label.SyncingStore));
                await storeSyncService.SyncItems(true, cancellationToken);
                if (cancellationToken.IsCancellationRequested) return;

                storageLocationSyncService.ShowNewProgressView(translationsService.GetLabel(Label.SyncingStorageLocation));
                await storageLocationSyncService.SyncItems(true, cancellationToken);
                if (cancellationToken.IsCancellationRequested) return;
            }
            if (isDismissProgressDialog) progressView.HideProgressView(true);
        }
    }
}
