/*
 * Builds the navigation drawer's menu and runs the entry the user picks: navigation to other
 * screens, logout, or a full or delta data sync. CreateMenu assembles a fixed tree of MenuItem
 * objects, adding sync entries only for the rights the control service reports, and caches the
 * rights in flags that the sync methods read later. ExecuteMenu closes the drawer, then dispatches
 * on MenuType to a navigation call or to one of the Sync methods. Those methods reset last-sync
 * dates for a complete sync, queue scheduler jobs and await the paginated part, store and
 * storage-location syncs. Send tickets returned by the scheduler are kept so that a later
 * PaginatedSyncEndMessage carrying one of them can report the outcome and hide the progress views.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;

using DMA.Common.Enums;

using CyveRo.Mobile.Core.Interfaces;
using CyveRo.Mobile.Core.Models;
using CyveRo.Mobile.Core.Sal.PaginatedSync.Parts;
using CyveRo.Mobile.Core.Sal.PaginatedSync.StorageLocations;
using CyveRo.Mobile.Core.Sal.PaginatedSync.Stores;
using CyveRo.Mobile.Core.Sal.Scheduler;
using CyveRo.Mobile.Core.Sal.Scheduler.AsyncWork;
using CyveRo.Mobile.Core.UIHelper;
using CyveRo.Mobile.Core.ViewModels.Common;

using MvvmCross.Commands;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;

namespace CyveRo.Mobile.Core.ViewModels
{
    public class MenuViewModel : LifeViewModel
    {
        /// <summary>
        /// Delta sync services are only used here through ResetLastSyncDate, which the
        /// complete-sync paths call before the same work as a delta sync, so the next sync for that
        /// data type starts from scratch.
        /// </summary>
        private readonly IDeltaSyncService<BackOfficeAsset> assetDeltaSyncService;
        private readonly IBackOfficeParametersService backOfficeParametersService;
        private readonly IMvxMessenger messenger;
        private readonly INewControlService newControlService;
        private readonly IDeltaSyncService<BackOfficePart> partDeltaSyncService;
        /// <summary>
        /// Paginated services run their sync inline through SyncItems and are awaited, unlike the
        /// scheduler jobs, which are only queued.
        /// </summary>
        private readonly IPaginatedSyncService<BackOfficePart, PartSyncItemResult> partPaginatedSyncService;
        private readonly ISchedulerService schedulerService;
        private readonly IDeltaSyncService<BackOfficeStorageLocation> storageLocationDeltaSyncService;
        private readonly IPaginatedSyncService<BackOfficeStorageLocation, StorageLocationSyncItemResult> storageLocationSyncService;
        private readonly IDeltaSyncService<BackOfficeStore> storeDeltaSyncService;
        private readonly IPaginatedSyncService<BackOfficeStore, StoreSyncItemResult> storeSyncService;

        private readonly IDeltaSyncService<WorkOrder> woDeltaSyncService;
        private readonly IDeltaSyncService<BackOfficeWorkRequest> workRequestDeltaSyncService;
        /// <summary>
        /// Tickets returned by RequestSync for work-request sends; OnReceivePaginatedSyncEndMessage
        /// matches incoming end messages against them to decide whether this view model reports the
        /// result.
        /// </summary>
        private readonly List<Guid> workRequestSendTickets;
        /// <summary>
        /// Same role as workRequestSendTickets, for work-order sends.
        /// </summary>
        private readonly List<Guid> workOrderSendTickets;
        /// <summary>
        /// Set in the constructor and cleared in ViewDestroy; a null value means the
        /// UserConnectedMessage subscription is already gone.
        /// </summary>
        private MvxSubscriptionToken msnToken;
        /// <summary>
        /// Cached menu tree; null means the next Menu read rebuilds it through CreateMenu.
        /// </summary>
        private List<MenuItem> menu;
        private MvxAsyncCommand<MenuItem> menuCommand;

        /// <summary>
        /// The UserConnectedMessage subscription starts here, at construction, so a login rebuilds
        /// the menu even before Initialize; the PaginatedSyncEndMessage subscription waits for
        /// Initialize.
        /// </summary>
        public MenuViewModel(ICheckAuthService checkAuthService,
            IProgressView progressView,
            IMessageDialog messDial,
            ITranslationsService transService,
            IBackOfficeConfigService backOfficeConfigService,
            IMvxNavigationService navigationService,
            IMvxLogProvider mvxLogProvider,
            IMvxMessenger messenger,
            IDeltaSyncService<WorkOrder> woDeltaSyncService,
            IDeltaSyncService<BackOfficeWorkRequest> workRequestDeltaSyncService,
            IDeltaSyncService<BackOfficeAsset> assetDeltaSyncService,
            IBackOfficeParametersService backOfficeParametersService,
            ICultureAndGlobalizationService cultureAndGlobalizationService,
            IPaginatedSyncService<BackOfficePart, PartSyncItemResult> partPaginatedSyncService,
            IDeltaSyncService<BackOfficePart> partDeltaSyncService,
            IDeltaSyncService<BackOfficeStore> storeDeltaSyncService,
            IDeltaSyncService<BackOfficeStorageLocation> storageLocationDeltaSyncService,
            IPaginatedSyncService<BackOfficeStore, StoreSyncItemResult> storeSyncService,
            IPaginatedSyncService<BackOfficeStorageLocation, StorageLocationSyncItemResult> storageLocationSyncService,
            ISchedulerService schedulerService,
            INewControlService controlService) : base(checkAuthService,
            progressView,
            messDial,
            transService,
            backOfficeConfigService,
            navigationService,
            mvxLogProvider,
            cultureAndGlobalizationService, controlService)
        {
            this.messenger = messenger;
            this.woDeltaSyncService = woDeltaSyncService;
            this.workRequestDeltaSyncService = workRequestDeltaSyncService;
            this.assetDeltaSyncService = assetDeltaSyncService;
            this.backOfficeParametersService = backOfficeParametersService;
            this.partPaginatedSyncService = partPaginatedSyncService;
            this.partDeltaSyncService = partDeltaSyncService;
            this.storeDeltaSyncService = storeDeltaSyncService;
            this.storageLocationDeltaSyncService = storageLocationDeltaSyncService;
            this.schedulerService = schedulerService;

            msnToken = this.messenger.SubscribeOnMainThread<UserConnectedMessage>(UserConnected);

            this.storeSyncService = storeSyncService;
            this.storageLocationSyncService = storageLocationSyncService;
            newControlService = controlService;
            workRequestSendTickets = new List<Guid>();
            workOrderSendTickets = new List<Guid>();
        }

        /// <summary>
        /// Set by the view. When present it wins over CloseDrawerAsyncAction; its return value
        /// decides whether ExecuteMenu waits before acting.
        /// </summary>
        public Func<bool> CloseDrawerAction { get; set; }

        /// <summary>
        /// Used by ExecuteMenu only when CloseDrawerAction is null; it is awaited instead of a
        /// fixed delay.
        /// </summary>
        public Func<Task> CloseDrawerAsyncAction { get; set; }

        /// <summary>
        /// The end-of-sync subscription is made after the base initialization, and ViewDestroy
        /// removes it when the view finishes.
        /// </summary>
        public override async Task Initialize()
        {
            await base.Initialize();

            SubscribeOnReceivePaginatedSyncEndMessage();
        }

        public override void ViewDestroy(bool viewFinishing = true)
        {
            base.ViewDestroy(viewFinishing);

            // Only a finishing view unsubscribes; the null check keeps a repeated ViewDestroy
            // from unsubscribing twice.
            if (viewFinishing && msnToken != null)
            {
                messenger.Unsubscribe<UserConnectedMessage>(msnToken);
                msnToken.Dispose();
                msnToken = null;
            }

            // The paginated end subscription follows the same rule: a view destroyed without
            // finishing keeps listening.
            if (viewFinishing)
                UnsubscribeOnReceivePaginatedSyncEndMessage();
        }

        /// <summary>
        /// Built lazily on first read; LoadAsync clears the cache so the next read rebuilds it with
        /// the rights in force at that moment.
        /// </summary>
        public List<MenuItem> Menu
        {
            get
            {
                menu = menu ?? CreateMenu();
                return menu;
            }
        }

        /// <summary>
        /// This and the three rights flags below are set only in CreateMenu, so SyncAll and the
        /// menu both use the values from the last menu build; before the first build they are
        /// false.
        /// </summary>
        private bool IsDisplayPartSyncDiff { get; set; }

        private bool IsWorkOrdersRightEnabled { get; set; }

        private bool IsWorkPartsRightEnabled { get; set; }

        private bool IsWorkRequestRightEnabled { get; set; }

        /// <summary>
        /// Created once and reused; every menu tap runs ExecuteMenu with the tapped item.
        /// </summary>
        public ICommand MenuCommand
        {
            get
            {
                menuCommand = menuCommand ?? new MvxAsyncCommand<MenuItem>(ExecuteMenu);
                return menuCommand;
            }
        }

        /// <summary>
        /// Clearing the cache before raising the change makes the bound view read Menu again, which
        /// calls CreateMenu.
        /// </summary>
        protected async Task LoadAsync()
        {
            menu = null;
            await RaisePropertyChanged(() => Menu);
        }

        /// <summary>
        /// The top level always has six entries in this order: sync, detailed sync, sync
        /// information, settings, about and exit. Only the children of the detailed-sync and
        /// settings entries depend on rights. For example, with all three rights on and
        /// DisplayPartSyncDiff off, the detailed-sync entry gets seven children: two work-request,
        /// two work-order, two asset and one part entry.
        /// </summary>
        private List<MenuItem> CreateMenu()
        {
            // Reading the rights here also refreshes the flags that SyncAll checks, so rebuilding
            // the menu updates which data types a global sync covers.
            IsWorkRequestRightEnabled = newControlService.GetControlInfoGeneral(ControlIdentifier.MB_DemandeTrav).Enabled;
            IsWorkOrdersRightEnabled = newControlService.GetControlInfoGeneral(ControlIdentifier.MB_OT).Enabled;
            IsWorkPartsRightEnabled = newControlService.GetControlInfoGeneral(ControlIdentifier.MB_Sorties).Enabled;
            IsDisplayPartSyncDiff = backOfficeParametersService.GetPartParameters().DisplayPartSyncDiff;
            var menus = new List<MenuItem>();

            var syncMenu = new MenuItem
            {
                MenuText = TranslationsService.GetLabel(Label.MobileORsynchronisation),
                MenuImageName = "dblue_circle_small_complete_sync_enable",
                MenuImageSelectedName = string.Empty,
                MenuType = MenuType.Sync
            };
            var syncCompleteSubMenu = new MenuItem
            {
                MenuText = TranslationsService.GetLabel(Label.Completesynchronisation),
                MenuImageName = "dblue_circle_small_complete_sync_enable",
                MenuImageSelectedName = string.Empty,
                MenuType = MenuType.SyncComplete
            };
            syncMenu.Childs.Add(syncCompleteSubMenu);
            var syncDiffSubMenu = new MenuItem
            {
                MenuText = TranslationsService.GetLabel(Label.Diffsynchronisation),
                MenuImageName = "dblue_circle_small_delta_sync_enable",
                MenuImageSelectedName = string.Empty,
                MenuType = MenuType.SyncDiff
            };
            syncMenu.Childs.Add(syncDiffSubMenu);
            menus.Add(syncMenu);
            var syncDetailMenu = new MenuItem
            {
                MenuText = TranslationsService.GetLabel(Label.DetailedSynchronization),
                MenuImageName = "dblue_circle_small_detail_sync_enable",
                MenuImageSelectedName = string.Empty,
                MenuType = MenuType.SyncDetail
            };
            // Without the work-request right, the complete and delta work-request entries are both
            // left out.
            if (IsWorkRequestRightEnabled)
            {
                syncDetailMenu.Childs.Add(new MenuItem
                {
                    MenuText = TranslationsService.GetLabel(Label.WorkRequestSyncMenuItem),
                    MenuImageName = "dblue_circle_small_complete_sync_enable",
                    MenuImageSelectedName = string.Empty,
                    MenuType = MenuType.SyncWorkRequests
                });
                syncDetailMenu.Childs.Add(new MenuItem
                {
                    MenuText = TranslationsService.GetLabel(Label.WorkRequestDiffSyncMenuItem),
                    MenuImageName = "dblue_circle_small_delta_sync_enable",
                    MenuImageSelectedName = string.Empty,
                    MenuType = MenuType.SyncWorkRequestsDelta
                });
            }

            if (IsWorkOrdersRightEnabled)
            {
                syncDetailMenu.Childs.Add(new MenuItem
                {
                    MenuText = TranslationsService.GetLabel(Label.WorkOrderSyncMenuItem),
                    MenuImageName = "dblue_circle_small_complete_sync_enable",
                    MenuImageSelectedName = string.Empty,
                    MenuType = MenuType.SyncWorkOrders
                });
                syncDetailMenu.Childs.Add(new MenuItem
                {
                    MenuText = TranslationsService.GetLabel(Label.WorkOrderDiffSyncMenuItem),
                    MenuImageName = "dblue_circle_small_delta_sync_enable",
                    MenuImageSelectedName = string.Empty,
                    MenuType = MenuType.SyncWorkOrdersDelta
                });
            }

            // Asset entries need no right and are always present, so the detailed-sync entry is
            // never empty.
            syncDetailMenu.Childs.Add(new MenuItem
            {
                MenuText = TranslationsService.GetLabel(Label.AssetSyncMenuItem),
                MenuImageName = "dblue_circle_small_complete_sync_enable",
                MenuImageSelectedName = string.Empty,
                MenuType = MenuType.SyncAssets
            });
            syncDetailMenu.Childs.Add(new MenuItem
            {
                MenuText = TranslationsService.GetLabel(Label.AssetDiffSyncMenuItem),
                MenuImageName = "dblue_circle_small_delta_sync_enable",
                MenuImageSelectedName = string.Empty,
                MenuType = MenuType.SyncAssetsDelta
            });
            // The part delta entry needs both the parts right and the DisplayPartSyncDiff
            // parameter; the complete part entry needs only the right.
            if (IsWorkPartsRightEnabled)
            {
                syncDetailMenu.Childs.Add(new MenuItem
                {
                    MenuText = TranslationsService.GetLabel(Label.PartSyncMenuItem),
                    MenuImageName = "dblue_circle_small_complete_sync_enable",
                    MenuImageSelectedName = string.Empty,
                    MenuType = MenuType.SyncParts
                });

                if (IsDisplayPartSyncDiff)
                {
                    syncDetailMenu.Childs.Add(new MenuItem
                    {
                        MenuText = TranslationsService.GetLabel(Label.PartDiffSyncMenuItem),
                        MenuImageName = "dblue_circle_small_delta_sync_enable",
                        MenuImageSelectedName = string.Empty,
                        MenuType = MenuType.SyncPartsDelta
                    });
                }
            }
            

            // The detailed-sync entry is added after all its children have been built.
            menus.Add(syncDetailMenu);

            var syncInfoMenu = new MenuItem
            {
                MenuText = TranslationsService.GetLabel(Label.SynchronisationInformation),
                MenuImageName = "dblue_circle_small_detail_sync_enable",
                MenuImageSelectedName = string.Empty,
                MenuType = MenuType.SyncInfo
            };

            menus.Add(syncInfoMenu);

            var settingsMenu = new MenuItem
            {
                MenuText = TranslationsService.GetLabel(Label.Settings),
                MenuImageName = "dblue_circle_small_param_enable",
                MenuImageSelectedName = string.Empty,
                MenuType = MenuType.Settings
            };

            // Settings has three children when the network-change control is enabled and two
            // otherwise; see-network and logs are always present.
            if (newControlService.GetControlInfoGeneral(ControlIdentifier.MOB_ModifReseau).Enabled)
            {
                settingsMenu.Childs.Add(new MenuItem
                {
                    MenuText = TranslationsService.GetLabel(Label.ChangeNetwork),
                    MenuImageName = "dblue_circle_network_sync_enable",
                    MenuImageSelectedName = string.Empty,
                    MenuType = MenuType.ChangeNetwork
                });
            }


            settingsMenu.Childs.Add(new MenuItem
            {
                MenuText = TranslationsService.GetLabel(Label.SeeNetwork),
                MenuImageName = "dblue_circle_network_enable",
                MenuImageSelectedName = string.Empty,
                MenuType = MenuType.AboutNetwork
            });

            settingsMenu.Childs.Add(new MenuItem
            {
                MenuText = TranslationsService.GetLabel(Label.ListLogs),
                MenuImageName = "dblue_circle_list_enable",
                MenuImageSelectedName = string.Empty,
                MenuType = MenuType.Log
            });

            menus.Add(settingsMenu);

            var aboutMenu = new MenuItem
            {
                MenuText = TranslationsService.GetLabel(Label.About),
                MenuImageName = "dblue_circle_small_info_enable",
                MenuImageSelectedName = string.Empty,
                MenuType = MenuType.About
            };

            menus.Add(aboutMenu);

            var disconnectMenu = new MenuItem
            {
                MenuText = TranslationsService.GetLabel(Label.Exit),
                MenuImageName = "dblue_circle_small_deco_enable",
                MenuImageSelectedName = string.Empty,
                MenuType = MenuType.Disconnect
            };

            menus.Add(disconnectMenu);

            return menus;
        }

        /// <summary>
        /// Taps are ignored while the view model is busy or the item is disabled. Otherwise the
        /// drawer is closed first and the action runs afterwards. MenuTypes with no case, such as
        /// the Sync and Settings parents, do nothing beyond closing the drawer.
        /// </summary>
        private async Task ExecuteMenu(MenuItem item, CancellationToken cancellationToken)
        {
            if (IsBusy) return;
            if (!item.Enabled) return;

            if (CloseDrawerAction != null)
            {
                // The delay runs only when CloseDrawerAction reports true. It gives the drawer 250
                // ms before the navigation or sync starts; a false result goes straight on.
                if (CloseDrawerAction()) await Task.Delay(TimeSpan.FromMilliseconds(250));
            }
            else if (CloseDrawerAsyncAction != null)
            {
                await CloseDrawerAsyncAction();
            }

            switch (item.MenuType)
            {
                case MenuType.Disconnect:
                    // Navigation to the connection screen happens only when the disconnect call
                    // returns true; on false the user stays on the current screen.
                    if (await BackOfficeConfigService.DisconnectUserAsync())
                    {			
                        await NavigationService.Navigate<UserConnectionViewModel>();
                    }
                    break;

                case MenuType.ChangeNetwork:
                    await NavigationService.Navigate<BackOfficeViewModel>();
                    break;

                case MenuType.Log:
                    await NavigationService.Navigate<LogsViewModel>();
                    break;
                case MenuType.AboutNetwork:
                    await NavigationService.Navigate<AboutNetworkViewModel>();
                    break;

                case MenuType.About:
                    await NavigationService.Navigate<AboutViewModel>();
                    break;

                // The work-request paths take no token, while the other sync paths receive the
                // command's cancellation token.
                case MenuType.SyncWorkRequests:
                    await SyncWorkRequestCompleteAsync();
                    break;

                case MenuType.SyncWorkRequestsDelta:
                    await SyncWorkRequestDiffAsync();
                    break;

                case MenuType.SyncWorkOrders:
                    await SyncWorkOrdersCompleteAsync(cancellationToken);
                    break;

                case MenuType.SyncWorkOrdersDelta:
                    await SyncWorkOrdersDiffAsync(cancellationToken);
                    break;

                case MenuType.SyncAssets:
                    await SyncAssetsCompleteAsync(cancellationToken);
                    break;

                case MenuType.SyncAssetsDelta:
                    await SyncAssetsDiffAsync(cancellationToken);
                    break;

                case MenuType.SyncParts:
                    await SyncPartsCompleteAsync(cancellationToken);
                    break;

                case MenuType.SyncPartsDelta:
                    // A delta part sync passes false for the store and storage-location flag,
                    // while SyncPartsCompleteAsync passes true.
                    await SyncPartsDiffAsync(false, cancellationToken);
                    break;

                // Both global entries share SyncAll; true first resets the last-sync dates for
                // every data type the current rights allow.
                case MenuType.SyncComplete:
                    await SyncAll(true, cancellationToken);
                    break;

                case MenuType.SyncDiff:
                    await SyncAll(false, cancellationToken);
                    break;

                case MenuType.SyncInfo:
                    await NavigationService.Navigate<SyncInfoViewModel>();
                    break;
            }
        }

        /// <summary>
        /// A missing result or an unknown error shows the generic sync error label. Otherwise the
        /// server's own message is shown only when it is not empty. The progress views are hidden
        /// in every case, including a successful send with nothing to display.
        /// </summary>
        private void HandleEndSendMessage(PaginatedSyncEndMessage mess)
        {
            if (mess.SendRes == null || mess.SendRes.IsUnknownError)
                MessageDialog.SendLightMessage(TranslationsService.GetLabel(Label.MOB_SYNC_OT_ERROR_MESS));
            else if (!string.IsNullOrEmpty(mess.SendRes.MessageToDisplay))
                MessageDialog.SendLightMessage(mess.SendRes.MessageToDisplay);

            ProgressView.HideAllProgressViews();
        }

        /// <summary>
        /// Messages with an empty ticket are ignored, as are tickets this view model did not issue.
        /// A match clears the whole matching list, not only the one ticket, so earlier tickets in
        /// that list will no longer produce a report. The work-request list is checked first.
        /// </summary>
        private void OnReceivePaginatedSyncEndMessage(PaginatedSyncEndMessage mess)
        {
            if (mess.WorkTicket != Guid.Empty)
            {
                if (workRequestSendTickets.Contains(mess.WorkTicket))
                {
                    workRequestSendTickets.Clear();
                    HandleEndSendMessage(mess);
                }
                else if (workOrderSendTickets.Contains(mess.WorkTicket))
                {
                    workOrderSendTickets.Clear();
                    HandleEndSendMessage(mess);
                }
            }
        }

        /// <summary>
        /// The token is kept so that UnsubscribeOnReceivePaginatedSyncEndMessage can drop the
        /// subscription; the handler runs on the main thread.
        /// </summary>
        private void SubscribeOnReceivePaginatedSyncEndMessage()
        {
            tokenSyncEnd = messenger.SubscribeOnMainThread<PaginatedSyncEndMessage>(OnReceivePaginatedSyncEndMessage);
        }

        /// <summary>
        /// Uses the rights flags cached by CreateMenu. A complete sync resets last-sync dates for
        /// assets always and for the other types only when the matching right is on. It then queues
        /// scheduler jobs and awaits the paginated part, store and storage-location syncs inside
        /// ExecuteSyncFunctionAsync, stopping between steps once cancellation is requested.
        /// </summary>
        private async Task SyncAll(bool isComplete, CancellationToken cancellationToken)
        {
            if (isComplete)
            {
                assetDeltaSyncService.ResetLastSyncDate();
                if (IsWorkRequestRightEnabled)
                {
                    workRequestDeltaSyncService.ResetLastSyncDate();
                }
                if (IsWorkOrdersRightEnabled)
                {
                    woDeltaSyncService.ResetLastSyncDate();
                }
                if (IsWorkPartsRightEnabled)
                {
                    partDeltaSyncService.ResetLastSyncDate();
                    storeDeltaSyncService.ResetLastSyncDate();
                    storageLocationDeltaSyncService.ResetLastSyncDate();
                }
            }

            // The label passed to ExecuteSyncFunctionAsync names the first right-gated type in
            // priority order. For example, with the work-request right off and the work-order
            // right on, it is the work-order label; with both off, the asset label is used.
            string firstLabel = string.Empty;
            if (IsWorkRequestRightEnabled)
            {
                firstLabel = TranslationsService.GetLabel(Label.DA);
            }
            else if (IsWorkOrdersRightEnabled)
            {
                firstLabel = TranslationsService.GetLabel(Label.OT);
            }
            else
            {
                firstLabel = TranslationsService.GetLabel(Label.Article);
            }

            await ExecuteSyncFunctionAsync(firstLabel, async () =>
            {
                ProgressView.ShowProgressView(TranslationsService.GetLabel(Label.Article));
                // Scheduler jobs are only queued, so these steps return at once. The send tickets
                // returned here are not stored, so their end messages are not reported through
                // HandleEndSendMessage.
                schedulerService.RequestSync(AsyncWorkType.AssetSync, null, GetType().Name);
                if (cancellationToken.IsCancellationRequested) return;

                if (IsWorkRequestRightEnabled)
                {
                    ProgressView.ShowProgressView(TranslationsService.GetLabel(Label.DA));
                    schedulerService.RequestSync(AsyncWorkType.WorkRequestSend, null, GetType().Name);
                    schedulerService.RequestSync(AsyncWorkType.WorkRequestSync, null, GetType().Name);
                    if (cancellationToken.IsCancellationRequested) return;
                }

                if (IsWorkOrdersRightEnabled)
                {
                    ProgressView.ShowProgressView(TranslationsService.GetLabel(Label.OT));
                    schedulerService.RequestSync(AsyncWorkType.WorkOrderSend, null, GetType().Name);
                    schedulerService.RequestSync(AsyncWorkType.WorkOrderSync, null, GetType().Name);
                    if (cancellationToken.IsCancellationRequested) return;
                }

                if (IsWorkPartsRightEnabled)
                {
                    // In a delta sync the paginated part, store and location steps run only when
                    // DisplayPartSyncDiff is on, so with it off a delta global sync skips parts
                    // entirely.
                    if (isComplete || IsDisplayPartSyncDiff)
                    {
                        partPaginatedSyncService.ShowNewProgressView(TranslationsService.GetLabel(Label.Part));
                        await partPaginatedSyncService.SyncItems(cancellationToken);
                        if (cancellationToken.IsCancellationRequested) return;

                        storeSyncService.ShowNewProgressView(TranslationsService.GetLabel(Label.store));
                        await storeSyncService.SyncItems(isComplete, cancellationToken);
                        if (cancellationToken.IsCancellationRequested) return;

                        storageLocationSyncService.ShowNewProgressView(TranslationsService.GetLabel(Label.StorageLocation));
                        await storageLocationSyncService.SyncItems(isComplete, cancellationToken);
                        if (cancellationToken.IsCancellationRequested) return;
                    }
                }
            });
        }

        /// <summary>
        /// A complete asset sync is a delta sync after a date reset, so both menu entries share one
        /// path.
        /// </summary>
        private async Task SyncAssetsCompleteAsync(CancellationToken cancellationToken)
        {
            assetDeltaSyncService.ResetLastSyncDate();
            await SyncAssetsDiffAsync(cancellationToken);
        }

        /// <summary>
        /// The asset job is only queued, so the progress view is hidden right after the request or
        /// after the no-network message, not when the job finishes.
        /// </summary>
        private async Task SyncAssetsDiffAsync(CancellationToken cancellationToken)
        {
            ProgressView.ShowProgressView(TranslationsService.GetLabel(Label.Article));
            if (await CheckConnection())
                schedulerService.RequestSync(AsyncWorkType.AssetSync, null, GetType().Name);
            else
                MessageDialog.SendLightMessage(TranslationsService.GetLabel(Label.NO_NETWORK));
            ProgressView.HideAllProgressViews();
        }

        /// <summary>
        /// All three part-related dates are reset together, and the shared path then runs with the
        /// store and location flag set to true.
        /// </summary>
        private async Task SyncPartsCompleteAsync(CancellationToken cancellationToken)
        {
            partDeltaSyncService.ResetLastSyncDate();
            storeDeltaSyncService.ResetLastSyncDate();
            storageLocationDeltaSyncService.ResetLastSyncDate();
            await SyncPartsDiffAsync(true, cancellationToken);
        }

        /// <summary>
        /// The three steps run in order, part, store, then storage location, and a cancellation
        /// between them skips the rest. The part step shows no new progress view of its own; only
        /// the store and location steps do.
        /// </summary>
        private async Task SyncPartsDiffAsync(bool isDisplayProgressForStoreAndStorageLocation, CancellationToken cancellationToken)
        {
            await ExecuteSyncFunctionAsync(TranslationsService.GetLabel(Label.Part), async () =>
            {
                await partPaginatedSyncService.SyncItems(cancellationToken);
                if (cancellationToken.IsCancellationRequested) return;

                storeSyncService.ShowNewProgressView(TranslationsService.GetLabel(Label.store));
                await storeSyncService.SyncItems(isDisplayProgressForStoreAndStorageLocation, cancellationToken);
                if (cancellationToken.IsCancellationRequested) return;

                storageLocationSyncService.ShowNewProgressView(TranslationsService.GetLabel(Label.StorageLocation));
                await storageLocationSyncService.SyncItems(isDisplayProgressForStoreAndStorageLocation, cancellationToken);
                if (cancellationToken.IsCancellationRequested) return;
            });
        }

        /// <summary>
        /// Resets the work-order date and then reuses the delta path.
        /// </summary>
        private async Task SyncWorkOrdersCompleteAsync(CancellationToken cancellationToken)
        {
            woDeltaSyncService.ResetLastSyncDate();
            await SyncWorkOrdersDiffAsync(cancellationToken);
        }

        /// <summary>
        /// With a connection the progress view stays open. It is closed by HandleEndSendMessage
        /// when the end message for the stored send ticket arrives. Without a connection it is
        /// closed at once.
        /// </summary>
        private async Task SyncWorkOrdersDiffAsync(CancellationToken cancellationToken)
        {
            ProgressView.ShowProgressView(TranslationsService.GetLabel(Label.OT));
            if (await CheckConnection())
            {
                // Only the send job's ticket is stored; the sync job queued after it is not
                // tracked.
                workOrderSendTickets.Add(schedulerService.RequestSync(AsyncWorkType.WorkOrderSend, null, GetType().Name));
                schedulerService.RequestSync(AsyncWorkType.WorkOrderSync, null, GetType().Name);
            }
            else
            {
                MessageDialog.SendLightMessage(TranslationsService.GetLabel(Label.NO_NETWORK));
                ProgressView.HideAllProgressViews();
            }
        }

        /// <summary>
        /// Resets the work-request date and then reuses the delta path.
        /// </summary>
        private async Task SyncWorkRequestCompleteAsync()
        {
            workRequestDeltaSyncService.ResetLastSyncDate();
            await SyncWorkRequestDiffAsync();
        }

        /// <summary>
        /// Same flow as SyncWorkOrdersDiffAsync, using the work-request jobs and ticket list.
        /// </summary>
        private async Task SyncWorkRequestDiffAsync()
        {
            ProgressView.ShowProgressView(TranslationsService.GetLabel(Label.DA));
            if (await CheckConnection())
            {
                workRequestSendTickets.Add(schedulerService.RequestSync(AsyncWorkType.WorkRequestSend, null, GetType().Name));
                schedulerService.RequestSync(AsyncWorkType.WorkRequestSync, null, GetType().Name);
            }
            else
            {
                MessageDialog.SendLightMessage(TranslationsService.GetLabel(Label.NO_NETWORK));
                ProgressView.HideAllProgressViews();
            }
        }

        /// <summary>
        /// Clearing the token after disposing it means a second call finds null and does nothing.
        /// </summary>
        private void UnsubscribeOnReceivePaginatedSyncEndMessage()
        {
            if (tokenSyncEnd != null)
            {
                messenger.Unsubscribe<PaginatedSyncEndMessage>(tokenSyncEnd);
                tokenSyncEnd.Dispose();
                tokenSyncEnd = null;
            }
        }

        /// <summary>
        /// Rebuilds the menu after a login so the entries match the new user's rights. The empty
        /// continuation discards the task's result and any exception, and the handler does not wait
        /// for the rebuild.
        /// </summary>
        private void UserConnected(UserConnectedMessage mess)
        {
            LoadAsync().ContinueWith(t =>
            {
            });
        }
    }
}
