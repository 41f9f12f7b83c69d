/*
 * Wipes locally stored data and related settings, to a depth that depends on a ClearData kind.
 * Each of the four public ClearDataFor methods goes through ClearDataAsync. That method always
 * removes the synced work, report, asset, part, inventory and store tables, the back-office files,
 * and the sync and filter settings. For a network or society change it also removes language,
 * user, configuration and federation tables and resets identity settings. For every kind except
 * ClearSyncObjects it also drops the current user and the user-dependent reference tables. Network
 * and society changes and disconnection then publish a messenger message. CanDeleteUserData asks
 * for confirmation while local work is still stored.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using DMA.Common.Enums;
using CyveRo.Mobile.Core.Helpers;
using CyveRo.Mobile.Core.Interfaces;
using CyveRo.Mobile.Core.Models;
using CyveRo.Mobile.Core.Sal.Federation;
using CyveRo.Mobile.Core.Sal.Scheduler;
using MvvmCross.Plugin.Messenger;

namespace CyveRo.Mobile.Core.Sal
{
    public class ClearDataService : IClearDataService
    {
        private readonly IAppGMPath appGmPath;
        private readonly ICurrentUserService currentUserService;
        private readonly IDBService dbService;
        private readonly IFederationServiceFactory federationServiceFactory;
        private readonly ILoadAndSaveFile loadNSaveFile;
        private readonly IMessageDialog messDial;
        private readonly IMvxMessenger messenger;
        private readonly IMainSettings settings;
        private readonly ISyncInfoService syncInfoService;
        private readonly ITranslationsService transService;

        public ClearDataService(
            IMainSettings settings,
            IDBService dbService,
            ILoadAndSaveFile loadNSaveFile,
            IAppGMPath appGMPath,
            IMvxMessenger messenger,
            ICurrentUserService currentuserservice,
            IMessageDialog messDial,
            ISyncInfoService syncInfoService,
            ITranslationsService transService,
            IFederationServiceFactory federationServiceFactory)

        {
            this.settings = settings;
            this.dbService = dbService;
            this.loadNSaveFile = loadNSaveFile;
            appGmPath = appGMPath;
            this.messenger = messenger;
            currentUserService = currentuserservice;
            this.messDial = messDial;
            this.syncInfoService = syncInfoService;
            this.transService = transService;
            this.federationServiceFactory = federationServiceFactory;
        }

        /// <summary>
        /// Returns true at once when all six checked tables are empty. Otherwise it shows a yes/no
        /// dialog and returns the user's answer. When mess is null, the CONFIRM_BACKOFFICECHANGE_MD
        /// label is used as the question.
        /// </summary>
        public async Task<bool> CanDeleteUserData(Label? mess)
        {
            if (dbService.GetItemsCount<WorkReport>() > 0 || dbService.GetItemsCount<AppWorkRequest>() > 0 ||
                dbService.GetItemsCount<AppWorkOrder>() > 0 || dbService.GetItemsCount<InventoryReport>() > 0 ||
                dbService.GetItemsCount<BackOfficeAssetMeterInput>() > 0 ||
                dbService.GetItemsCount<BackOfficeAssetMeasureInput>() > 0)
            {
                // Turns the callback-based Ask dialog into an awaitable result. TrySetResult keeps
                // a second callback call from throwing.
                var tcs = new TaskCompletionSource<bool>();
                messDial.Ask(
                    transService.GetLabel(Label.WARNING),
                    transService.GetLabel(Label.ACTION),
                    string.Empty,
                    transService.GetLabel(
                        mess.HasValue ? mess.Value : Label.CONFIRM_BACKOFFICECHANGE_MD),
                    () => tcs.TrySetResult(true),
                    () => tcs.TrySetResult(false));
                // Does not complete until one of the two dialog callbacks runs.
                var res = await tcs.Task;
                return res;
            }

            // With nothing pending locally, deletion goes ahead without asking.
            return true;
        }

        public async Task ClearDataForChangeNetworkAsync()
        {
            await ClearDataAsync(ClearData.ChangeNetwork).ConfigureAwait(true);
            // The message is published only after every deletion has finished, so subscribers see
            // the cleared state.
            messenger.Publish(new BackOfficeChangeMessage(this));
        }

        public async Task ClearDataForChangeSocietyAsync()
        {
            await ClearDataAsync(ClearData.ChangeSociety).ConfigureAwait(true);
            messenger.Publish(new BackOfficeChangeMessage(this));
        }

        public async Task ClearDataForClearSyncObjectsAsync()
        {
            // Unlike the other three ClearDataFor methods, no message is published here.
            await ClearDataAsync(ClearData.ClearSyncObjects).ConfigureAwait(true);
        }

        public async Task ClearDataForUserDisconnectedAsync()
        {
            await ClearDataAsync(ClearData.UserDisconnected).ConfigureAwait(true);
            messenger.Publish(new DisconnectionMessage(this));
        }

        /// <summary>
        /// Only drops the connection flag, the current user and any active federation session. No
        /// table is deleted. When the factory has no current federation service, the disconnect
        /// step is skipped.
        /// </summary>
        public async Task DisconnectUser()
        {
            settings.UserConnected = false;
            currentUserService.ResetCurrentUser();
            var federationService = federationServiceFactory.Current;
            if (federationService != null) await federationService.Disconnect().ConfigureAwait(false);
        }

        /// <summary>
        /// Puts each of the eight last-sync timestamps back to the earliest DateTime value.
        /// DeleteAllAsyncForAllClear also calls it at the start of every clear.
        /// </summary>
        public void ResetLastSyncDates()
        {
            settings.LastWorkOrderSyncDate = DateTime.MinValue.ToUniversalTime();
            settings.LastWorkRequestSyncDate = DateTime.MinValue.ToUniversalTime();
            settings.LastAssetSyncDate = DateTime.MinValue.ToUniversalTime();
            settings.LastPartSyncDate = DateTime.MinValue.ToUniversalTime();
            settings.LastBackOfficeInventorySyncDate = DateTime.MinValue.ToUniversalTime();
            settings.LastStoreSyncDate = DateTime.MinValue.ToUniversalTime();
            settings.LastStorageLocationSyncDate = DateTime.MinValue.ToUniversalTime();
            settings.LastWorkingRequestTypeSyncDate = DateTime.MinValue.ToUniversalTime();
        }

        /// <summary>
        /// Common deletions run first, then the scheduler log is cleared, then the deletions
        /// specific to the kind. Each await resumes on the captured context, so the settings writes
        /// that follow stay on the caller's context.
        /// </summary>
        private async Task ClearDataAsync(ClearData clearData)
        {
            await DeleteAllAsyncForAllClear().ConfigureAwait(true);

            // log
            syncInfoService.ClearSchedulerLogHistory();

            // Network and society changes share this block. Only a network change also clears
            // NetworkInitialized.
            if (clearData == ClearData.ChangeNetwork || clearData == ClearData.ChangeSociety)
            {
                // language
                await dbService.DeleteAllAsync<Language>().ConfigureAwait(true);

                // simple user
                await dbService.DeleteAllAsync<User>().ConfigureAwait(true);

                // configuration
                await dbService.DeleteAllAsync<Config>().ConfigureAwait(true);

                // version
                await dbService.DeleteAllAsync<BackOfficeVersion>().ConfigureAwait(true);

                // Removes the stored federation setup, whether from the ADFS, OIDC, URL or general
                // configuration tables.
                await dbService.DeleteAllAsync<AdfsConfiguration>().ConfigureAwait(true);
                await dbService.DeleteAllAsync<OidcConfiguration>().ConfigureAwait(true);
                await dbService.DeleteAllAsync<FederationUrlsConfiguration>().ConfigureAwait(true);
                await dbService.DeleteAllAsync<FederationConfiguration>().ConfigureAwait(true);

                // settings
                settings.UserId = string.Empty;
                // Clearing the stored user identifiers and UserInitialized means a user has to be
                // set up again after a network or society change.
                settings.LastUserId = string.Empty;
                settings.LastUserLogOn = string.Empty;
                settings.UserInitialized = false;
                if (clearData == ClearData.ChangeNetwork) settings.NetworkInitialized = false;
            }

            // ClearSyncObjects skips this block, so it leaves the user connected and keeps the
            // reference tables below.
            if (clearData != ClearData.ClearSyncObjects)
            {
                // settings
                settings.UserConnected = false;
                // These are the same two steps as in DisconnectUser, but no federation disconnect
                // is made here.
                currentUserService.ResetCurrentUser();

                // toutes les tables dépendantes du user connecté
                await dbService.DeleteAllAsync<WorkType>().ConfigureAwait(true);
                await dbService.DeleteAllAsync<WorkState>().ConfigureAwait(true);
                await dbService.DeleteAllAsync<WorkTechno>().ConfigureAwait(true);
                await dbService.DeleteAllAsync<WorkPriority>().ConfigureAwait(true);
                await dbService.DeleteAllAsync<Requester>().ConfigureAwait(true);
                await dbService.DeleteAllAsync<WorkRequestTitle>().ConfigureAwait(true);
                await dbService.DeleteAllAsync<Body>().ConfigureAwait(true);
                await dbService.DeleteAllAsync<BodyDefaultValue>().ConfigureAwait(true);
                await dbService.DeleteAllAsync<BodyPriority>().ConfigureAwait(true);
                await dbService.DeleteAllAsync<BodyRequester>().ConfigureAwait(true);
                await dbService.DeleteAllAsync<BodyTechnology>().ConfigureAwait(true);
                await dbService.DeleteAllAsync<BodyWorkType>().ConfigureAwait(true);
                await dbService.DeleteAllAsync<BackOfficeUnit>().ConfigureAwait(true);
                await dbService.DeleteAllAsync<InventoryState>().ConfigureAwait(true);
                await dbService.DeleteAllAsync<QuickAction>().ConfigureAwait(true);
                await dbService.DeleteAllAsync<BodyOperatingStatus>().ConfigureAwait(true);
                await dbService.DeleteAllAsync<OperatingStatus>().ConfigureAwait(true);
                await dbService.DeleteAllAsync<ControlParam>().ConfigureAwait(true);
                await dbService.DeleteAllAsync<RightItem>().ConfigureAwait(true);
                await dbService.DeleteAllAsync<BodyRightDocument>().ConfigureAwait(true);
                await dbService.DeleteAllAsync<SharedRightDocument>().ConfigureAwait(true);
                await dbService.DeleteAllAsync<BodyAppWorkOrderState>().ConfigureAwait(true);
                await dbService.DeleteAllAsync<BackOfficeTechnician>().ConfigureAwait(true);
                await dbService.DeleteAllAsync<BackOfficeRecipient>().ConfigureAwait(true);
                await dbService.DeleteAllAsync<BackOfficeWorkingRequestType>().ConfigureAwait(true);
                await dbService.DeleteAllAsync<WReqBackOfficeFiles>().ConfigureAwait(true);
            }
        }

        /// <summary>
        /// Runs for every ClearData kind. Tables are deleted one at a time, each awaited. If one
        /// deletion throws, the later tables and the settings reset after the file deletion are
        /// left as they were, while the sync dates and flags reset above stay changed.
        /// </summary>
        private async Task DeleteAllAsyncForAllClear()
        {
            //DateTime
            ResetLastSyncDates();

            settings.FirstWorkOrderSyncDone = false;
            settings.FirstWorkRequestSyncDone = false;
            settings.FirstBackOfficeInventorySyncDone = false;
            settings.LastUsedStore = string.Empty;
            settings.IsSchedulerLogLineExtended = false;

            // Work order tables and their child rows, such as tasks, files, signatures, meters,
            // parts, job tasks and technicians.
            await dbService.DeleteAllAsync<WorkOrder>().ConfigureAwait(true);
            await dbService.DeleteAllAsync<WOTask>().ConfigureAwait(true);
            await dbService.DeleteAllAsync<WOFile>().ConfigureAwait(true);
            await dbService.DeleteAllAsync<WORelatedFile>().ConfigureAwait(true);
            await dbService.DeleteAllAsync<WOSignature>().ConfigureAwait(true);
            await dbService.DeleteAllAsync<WOAuthorizedState>().ConfigureAwait(true);
            await dbService.DeleteAllAsync<UserInWosLine>().ConfigureAwait(true);
            await dbService.DeleteAllAsync<WOMeter>().ConfigureAwait(true);
            await dbService.DeleteAllAsync<WOPart>().ConfigureAwait(true);
            await dbService.DeleteAllAsync<WOJobTask>().ConfigureAwait(true);
            await dbService.DeleteAllAsync<WOJobTaskTask>().ConfigureAwait(true);
            await dbService.DeleteAllAsync<WOJobTaskFile>().ConfigureAwait(true);
            await dbService.DeleteAllAsync<WOTechnician>().ConfigureAwait(true);

            // Work report tables. WorkReport is one of the six tables CanDeleteUserData counts, so
            // it is empty after any clear.
            await dbService.DeleteAllAsync<WorkReport>().ConfigureAwait(true);
            await dbService.DeleteAllAsync<WRFile>().ConfigureAwait(true);
            await dbService.DeleteAllAsync<WRSignature>().ConfigureAwait(true);
            await dbService.DeleteAllAsync<WRMeter>().ConfigureAwait(true);
            await dbService.DeleteAllAsync<WRTask>().ConfigureAwait(true);
            await dbService.DeleteAllAsync<WRPart>().ConfigureAwait(true);
            await dbService.DeleteAllAsync<WRNewPart>().ConfigureAwait(true);
            await dbService.DeleteAllAsync<WRJobTask>().ConfigureAwait(true);
            await dbService.DeleteAllAsync<WRJobTaskTask>().ConfigureAwait(true);
            await dbService.DeleteAllAsync<WRTechnician>().ConfigureAwait(true);
            await dbService.DeleteAllAsync<WRNewTechnician>().ConfigureAwait(true);

            // Work request tables. AppWorkRequest is also counted by CanDeleteUserData.
            await dbService.DeleteAllAsync<AppWorkRequest>().ConfigureAwait(true);
            await dbService.DeleteAllAsync<WReqFile>().ConfigureAwait(true);
            await dbService.DeleteAllAsync<BackOfficeWorkRequest>().ConfigureAwait(true);
            await dbService.DeleteAllAsync<WRNewWorkRequestRecipient>().ConfigureAwait(true);

            await dbService.DeleteAllAsync<SpentTimeServiceState>().ConfigureAwait(true);
            await dbService.DeleteAllAsync<TaskResponse>().ConfigureAwait(true);

            // Work orders created in the app, with their technicians, files and parts.
            // AppWorkOrder is counted by CanDeleteUserData.
            await dbService.DeleteAllAsync<AppWOTechnician>().ConfigureAwait(true);
            await dbService.DeleteAllAsync<AppWOFile>().ConfigureAwait(true);
            await dbService.DeleteAllAsync<AppWOPart>().ConfigureAwait(true);
            await dbService.DeleteAllAsync<AppWorkOrder>().ConfigureAwait(true);

            // Asset tables, starting with the meter and measure inputs that CanDeleteUserData
            // counts, followed by the asset reference data and its body tables.
            await dbService.DeleteAllAsync<BackOfficeAssetMeterInput>().ConfigureAwait(true);
            await dbService.DeleteAllAsync<BackOfficeAssetMeasureInput>().ConfigureAwait(true);
            await dbService.DeleteAllAsync<BackOfficeAssetFile>().ConfigureAwait(true);
            await dbService.DeleteAllAsync<BackOfficeAssetBody>().ConfigureAwait(true);
            await dbService.DeleteAllAsync<BackOfficeAssetMeter>().ConfigureAwait(true);
            await dbService.DeleteAllAsync<BackOfficeAssetMeasure>().ConfigureAwait(true);
            await dbService.DeleteAllAsync<BackOfficeAsset>().ConfigureAwait(true);
            await dbService.DeleteAllAsync<BackOfficeAssetState>().ConfigureAwait(true);
            await dbService.DeleteAllAsync<BackOfficeAssetStateBody>().ConfigureAwait(true);
            await dbService.DeleteAllAsync<BackOfficeAssetBrand>().ConfigureAwait(true);
            await dbService.DeleteAllAsync<BackOfficeAssetBrandBody>().ConfigureAwait(true);
            await dbService.DeleteAllAsync<BackOfficeAssetModel>().ConfigureAwait(true);
            await dbService.DeleteAllAsync<BackOfficeAssetModelBody>().ConfigureAwait(true);
            await dbService.DeleteAllAsync<BackOfficeAssetCriticality>().ConfigureAwait(true);
            await dbService.DeleteAllAsync<BackOfficeAssetCriticalityBody>().ConfigureAwait(true);
            await dbService.DeleteAllAsync<BackOfficeAssetFamily>().ConfigureAwait(true);
            await dbService.DeleteAllAsync<BackOfficeAssetFamilyBody>().ConfigureAwait(true);
            await dbService.DeleteAllAsync<BackOfficeAssetInterventionInfo>().ConfigureAwait(true);
            await dbService.DeleteAllAsync<BackOfficeAssetInterventionHistory>().ConfigureAwait(true);

            // Part tables: bodies, stock and the parts themselves.
            await dbService.DeleteAllAsync<BackOfficePartBody>().ConfigureAwait(true);
            await dbService.DeleteAllAsync<BackOfficePartStock>().ConfigureAwait(true);
            await dbService.DeleteAllAsync<BackOfficePart>().ConfigureAwait(true);

            await dbService.DeleteAllAsync<BackOfficeTechnicianBody>().ConfigureAwait(true);

            // Inventory tables. InventoryReport is the last of the six tables CanDeleteUserData
            // counts, so after this point that check finds no pending work.
            await dbService.DeleteAllAsync<BackOfficeInventory>().ConfigureAwait(true);
            await dbService.DeleteAllAsync<BackOfficeInventoryPart>().ConfigureAwait(true);
            await dbService.DeleteAllAsync<InventoryReportPart>().ConfigureAwait(true);
            await dbService.DeleteAllAsync<InventoryReport>().ConfigureAwait(true);

            // Store, storage location, recipient body and working request type body tables.
            await dbService.DeleteAllAsync<BackOfficeStorageLocation>().ConfigureAwait(true);
            await dbService.DeleteAllAsync<BackOfficeStoreBody>().ConfigureAwait(true);
            await dbService.DeleteAllAsync<BackOfficeStore>().ConfigureAwait(true);
            await dbService.DeleteAllAsync<BackOfficeRecipientBody>().ConfigureAwait(true);
            await dbService.DeleteAllAsync<BackOfficeWorkingRequestTypeBody>().ConfigureAwait(true);

            // delete BO Files
            if (!string.IsNullOrEmpty(appGmPath.BackOfficeFilePath))
            {
                // Runs only when a back-office file path is set. A null or empty listing skips
                // deletion, and a non-empty listing is copied into a new list for DeleteFiles.
                var listFile = loadNSaveFile.ListDirectory(appGmPath.BackOfficeFilePath);
                if (listFile != null && !(listFile.Length == 0))
                    await loadNSaveFile.DeleteFiles(new List<string>(listFile)).ConfigureAwait(true);
            }

            // Resets the daily complete-sync flags for work orders, work requests, assets, parts
            // and inventory.
            settings.WorkOrderDailyCompleteSyncDone = false;
            settings.WorkRequestDailyCompleteSyncDone = false;
            settings.AssetDailyCompleteSyncDone = false;
            settings.PartDailyCompleteSyncDone = false;
            settings.BackOfficeInventoryDailyCompleteSyncDone = false;

            // Work order list filters go back to their defaults: every filter off and no search
            // text.
            settings.WOsSearchFilterONCurrentUser = false;
            settings.WOsSearchFilterONModifiedItems = false;
            settings.WOsSearchFilterONToSyncItems = false;
            settings.WOsSearchFilterONWithFilesItems = false;
            settings.WOsSearchFilterHighPriorityFirst = false;
            settings.WOsSearchFilterText = string.Empty;

            // Work request list filters go back to their defaults: every filter off and no search
            // text.
            settings.WReqsSearchFilterONCurrentUser = false;
            settings.WReqsSearchFilterONErrorItems = false;
            settings.WReqsSearchFilterONToSyncItems = false;
            settings.WReqsSearchFilterONWithFilesItems = false;
            settings.WReqsSearchFilterText = string.Empty;
        }
    }
}
