/*
 * Backs the home screen: each menu entry gets an Enabled flag, a Visible flag and often a
 * "visible"/"gone" string, read on every get from the control service (and for some entries from
 * user rights or back-office parameters), plus a lazily built command that navigates to the
 * matching screen. Initialize runs the base setup, subscribes to messenger messages, then either
 * shows the post-upgrade notice or lets the scheme service perform a pending navigation. Sync
 * start, progress and end messages drive the progress values, and count-change messages re-raise
 * the work order and work request counters. The subscriptions are dropped in ViewDestroy when the
 * view finishes.
 */
using DMA.Common.Enums;
using CyveRo.Mobile.Core.Helpers;
using CyveRo.Mobile.Core.Interfaces;
using CyveRo.Mobile.Core.Models;
using CyveRo.Mobile.Core.ViewModels.Assets;
using CyveRo.Mobile.Core.ViewModels.BackOfficeInventories;
using CyveRo.Mobile.Core.ViewModels.Common;
using CyveRo.Mobile.Core.ViewModels.Common.WorkOrders;
using CyveRo.Mobile.Core.ViewModels.WorkRequests;
using Microsoft.Extensions.Logging;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MvvmCross.Commands;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;

namespace CyveRo.Mobile.Core.ViewModels
{
    /// <summary>
    /// Home menu view model. None of its flags are cached, so a binding refresh always reflects the
    /// current control configuration and rights.
    /// </summary>
    public class HomeViewModel : MenuContainerViewModel
    {
        #region Fields

        private readonly IAppWorkOrderService appWorkOrderService;
        private readonly IBackOfficeParametersService backOfficeParametersService;
        private readonly ICurrentUserService currentUserService;
        private readonly IDeepLinkingService deepLinkingService;
        private readonly IMvxMessenger mvxMessenger;
        private readonly INavigationFromSchemeService navigationFromSchemeService;
        private readonly INewControlService newControlService;
        private readonly IMainSettings settings;
        private readonly IWReqSyncService wReqSyncService;
        /// <summary>
        /// Backing fields for the command properties; each stays null until its property is first
        /// read.
        /// </summary>
        private MvxAsyncCommand showAssets;
        private MvxAsyncCommand showBackOfficeInventories;
        private MvxAsyncCommand showCreatePartMovement;
        private MvxAsyncCommand showCreateWorkOrder;
        private MvxAsyncCommand showCreateWorkRequest;
        private MvxAsyncCommand showDeepLinking;
        private MvxAsyncCommand showMetersInput;
        private MvxAsyncCommand showWorkOrders;
        private MvxAsyncCommand showWorkRequests;
        /// <summary>
        /// Tokens for the count-change subscriptions. SubscribeMessages sets them, and
        /// UnsubscribeMessages clears them back to null.
        /// </summary>
        private MvxSubscriptionToken tokenNbWorkOrderChange;
        private MvxSubscriptionToken tokenNbWreqChange;

        #endregion Fields

        /// <summary>
        /// Only stores the dependencies. newControlService goes both to the base constructor and to
        /// this class's own field, which the flag properties read.
        /// </summary>
        public HomeViewModel(ICheckAuthService checkAuthService,
                             IProgressView progressView,
                             IMessageDialog messDial,
                             ITranslationsService transService,
                             IBackOfficeConfigService backOfficeConfigService,
                             IMvxNavigationService navigationService,
                             IMvxLogProvider mvxLogProvider,
                             INewControlService newControlService,
                             ICurrentUserService currentuserservice,
                             IWReqSyncService wReqSyncService,
                             IAppWorkOrderService appWorkOrderService,
                             IMvxMessenger messenger,
                             IBackOfficeParametersService backOfficeParametersService,
                             IMainSettings settings,
                             ICultureAndGlobalizationService cultureAndGlobalizationService,
                             INotificationsService notificationsService,
                             IDeepLinkingService deepLinkingService,
                             INavigationFromSchemeService navigationFromSchemeService)
          : base(checkAuthService,
                 progressView,
                 messDial,
                 transService,
                 backOfficeConfigService,
                 navigationService,
                 mvxLogProvider,
                 cultureAndGlobalizationService, newControlService)
        {
            this.currentUserService = currentuserservice;
            this.wReqSyncService = wReqSyncService;
            this.appWorkOrderService = appWorkOrderService;
            this.mvxMessenger = messenger;
            this.backOfficeParametersService = backOfficeParametersService;
            this.settings = settings;
            this.navigationFromSchemeService = navigationFromSchemeService;
            this.newControlService = newControlService;
            this.deepLinkingService = deepLinkingService;
        }

        #region Properties

        /// <summary>
        /// Checks only the asset list control. AssetsVisible also accepts a shared right, so the
        /// entry can appear while this flag is false.
        /// </summary>
        public bool AssetsEnabled
        {
            get => this.newControlService.GetControlInfoGeneral(ControlIdentifier.ASSET_LIST).Enabled;
        }

        public string AssetsLabel
        {
            get
            {
                return TranslationsService.GetLabel(Label.ASSETS);
            }
        }

        /// <summary>
        /// Maps AssetsVisible to the view's strings: true gives "visible", false gives "gone". The
        /// other Visibility properties use the same mapping.
        /// </summary>
        public string AssetsVisibility
        {
            get => this.AssetsVisible ? "visible" : "gone";
        }

        /// <summary>
        /// Visible when the asset list control is visible, or when the user's shared right on asset
        /// documents is at least GESTIONNAIRE. The right alone is enough to show the entry even
        /// with the control hidden.
        /// </summary>
        public bool AssetsVisible
        {
            get => this.newControlService.GetControlInfoGeneral(ControlIdentifier.ASSET_LIST).Visible ||
                   this.newControlService.IsSharedRightDocumentEqualOrMore(RightDocumentCode.ASSET, RightDocumentTypes.GESTIONNAIRE);
        }

        /// <summary>
        /// Reads the same INVENTORY_LIST control as InventoriesEnabled, so the two flags always
        /// agree; the Visible pair does the same.
        /// </summary>
        public bool BackOfficeInventoriesListEnabled
        {
            get => this.newControlService.GetControlInfoGeneral(ControlIdentifier.INVENTORY_LIST).Enabled;
        }

        public bool BackOfficeInventoriesListVisible
        {
            get => this.newControlService.GetControlInfoGeneral(ControlIdentifier.INVENTORY_LIST).Visible;
        }

        /// <summary>
        /// True if any of the three movement kinds is enabled. ExecuteShowCreatePartMovement builds
        /// its choice list from these same three flags, so an enabled command has at least one
        /// action to offer.
        /// </summary>
        public bool CreatePartMovementEnabled
        {
            get => this.OutPartsMovementsEnabled ||
                   this.InventoriesPartMovementsEnabled ||
                   this.PartInMovementsEnabled;
        }

        /// <summary>
        /// Same three controls as the Enabled flag, but their Visible values;
        /// PartsMovementsVisibility is this result turned into a string.
        /// </summary>
        public bool CreatePartMovementVisible
        {
            get => this.OutPartsMovementsVisible ||
                   this.InventoriesPartMovementsVisible ||
                   this.PartInMovementsVisible;
        }

        public bool CreateWorkOrderEnabled
        {
            get => this.newControlService.GetControlInfoGeneral(ControlIdentifier.WO_CREATION).Enabled;
        }

        public string CreateWorkOrderLabel
        {
            get
            {
                return TranslationsService.GetLabel(Label.CREATE_WORK_ORDER);
            }
        }

        public bool CreateWorkOrderVisible
        {
            get => this.newControlService.GetControlInfoGeneral(ControlIdentifier.WO_CREATION).Visible;
        }

        public string CreateWReqLabel
        {
            get
            {
                return TranslationsService.GetLabel(Label.CREATE_WORK_REQUEST);
            }
        }

        public bool CreateWRequestEnabled
        {
            get => this.newControlService.GetControlInfoGeneral(ControlIdentifier.WRE_CREATION).Enabled;
        }

        public bool CreateWRequestVisible
        {
            get => this.newControlService.GetControlInfoGeneral(ControlIdentifier.WRE_CREATION).Visible;
        }

        /// <summary>
        /// Always enabled; whether the entry appears is decided by DeepLinkingVisible alone.
        /// </summary>
        public bool DeepLinkingEnabled => true;

        public string DeepLinkingLabel
        {
            get
            {
                return TranslationsService.GetLabel(Label.DEEP_LINKING);
            }
        }

        public string DeepLinkingVisibility
        {
            get => this.DeepLinkingVisible ? "visible" : "gone";
        }

        /// <summary>
        /// Needs both the control visible and deep linking switched on in the back-office
        /// parameters. If either is false, the entry is hidden.
        /// </summary>
        public bool DeepLinkingVisible
        {
            get => this.newControlService.GetControlInfoGeneral(ControlIdentifier.EXECUTE_DEEP_LINK).Visible &&
                   this.backOfficeParametersService.GetDeepLinkingParameters().EnableDeepLinking;
        }

        public bool InventoriesEnabled
        {
            get => this.newControlService.GetControlInfoGeneral(ControlIdentifier.INVENTORY_LIST).Enabled;
        }

        public string InventoriesLabel
        {
            get
            {
                return TranslationsService.GetLabel(Label.INVENTORY);
            }
        }

        public bool InventoriesPartMovementsEnabled
        {
            get => this.newControlService.GetControlInfoGeneral(ControlIdentifier.PART_MOVEMENTS_FROM_INVENTORY).Enabled;
        }

        public bool InventoriesPartMovementsVisible
        {
            get => this.newControlService.GetControlInfoGeneral(ControlIdentifier.PART_MOVEMENTS_FROM_INVENTORY).Visible;
        }

        public bool InventoriesVisible
        {
            get => this.newControlService.GetControlInfoGeneral(ControlIdentifier.INVENTORY_LIST).Visible;
        }

        public string InventoryVisibility
        {
            get => this.InventoriesVisible ? "visible" : "gone";
        }

        /// <summary>
        /// Enabled when either the asset meter control or the remote meter control is enabled;
        /// MetersVisible combines the same two controls' Visible values.
        /// </summary>
        public bool MetersEnabled
        {
            get => this.newControlService.GetControlInfoGeneral(ControlIdentifier.ASSET_METER).Enabled
                    || this.newControlService.GetControlInfoGeneral(ControlIdentifier.REMOTE_METER).Enabled;
        }

        public string MetersLabel
        {
            get
            {
                return TranslationsService.GetLabel(Label.METERS);
            }
        }

        public string MetersVisibility
        {
            get
            {
                return this.MetersVisible ? "visible" : "gone";
            }
        }

        public bool MetersVisible
        {
            get => this.newControlService.GetControlInfoGeneral(ControlIdentifier.ASSET_METER).Visible
                   || this.newControlService.GetControlInfoGeneral(ControlIdentifier.REMOTE_METER).Visible;
        }

        /// <summary>
        /// Asked of the work order service on every read. The view only rereads it when a change is
        /// raised for it: after the work order screens return, and on WorkOrderNumberChanged
        /// messages.
        /// </summary>
        public int NumberOfNewWorkOrder
        {
            get
            {
                return this.appWorkOrderService.WorkOrdersCount();
            }
        }

        /// <summary>
        /// Read from the work request sync service on every get; it is refreshed after the work
        /// request screens return and on WorkRequestNumberChanged messages.
        /// </summary>
        public int NumberOfWReqToSync
        {
            get
            {
                return this.wReqSyncService.WorkRequestsCount();
            }
        }

        public bool OutPartsMovementsEnabled
        {
            get => this.newControlService.GetControlInfoGeneral(ControlIdentifier.OUTPUT_PART_MOVEMENTS).Enabled;
        }

        public bool OutPartsMovementsVisible
        {
            get => this.newControlService.GetControlInfoGeneral(ControlIdentifier.OUTPUT_PART_MOVEMENTS).Visible;
        }

        public bool PartInMovementsEnabled
        {
            get => this.newControlService.GetControlInfoGeneral(ControlIdentifier.INPUT_PART_MOVEMENTS).Enabled;
        }

        public string PartInMovementsLabel
        {
            get
            {
                return TranslationsService.GetLabel(Label.INPUT_MOVEMENTS);
            }
        }

        public bool PartInMovementsVisible
        {
            get => this.newControlService.GetControlInfoGeneral(ControlIdentifier.INPUT_PART_MOVEMENTS).Visible;
        }

        public string PartMovementsLabel
        {
            get
            {
                return TranslationsService.GetLabel(Label.APPMOVEMENTS_PARTMOVEMENTS_TITLE);
            }
        }

        /// <summary>
        /// Gives the same answer as CreatePartMovementVisible, but as the "visible"/"gone" string.
        /// </summary>
        public string PartsMovementsVisibility
        {
            get => this.OutPartsMovementsVisible ||
                   this.InventoriesPartMovementsVisible ||
                   this.PartInMovementsVisible ? "visible" : "gone";
        }

        /// <summary>
        /// Created on first read and reused afterward, so every binding gets the same command
        /// instance. The other command properties follow this pattern.
        /// </summary>
        public IMvxAsyncCommand ShowAssets
        {
            get
            {
                this.showAssets = this.showAssets ?? new MvxAsyncCommand(this.ExecuteShowAssets);
                return this.showAssets;
            }
        }

        public IMvxAsyncCommand ShowBackOfficeInventories
        {
            get
            {
                this.showBackOfficeInventories = this.showBackOfficeInventories ?? new MvxAsyncCommand(this.ExecuteShowBackOfficeInventories);
                return this.showBackOfficeInventories;
            }
        }

        public IMvxAsyncCommand ShowCreatePartMovement
        {
            get
            {
                this.showCreatePartMovement = this.showCreatePartMovement ?? new MvxAsyncCommand(this.ExecuteShowCreatePartMovement);
                return this.showCreatePartMovement;
            }
        }

        public IMvxAsyncCommand ShowCreateWorkOrder
        {
            get
            {
                this.showCreateWorkOrder = this.showCreateWorkOrder ?? new MvxAsyncCommand(this.ExecuteShowCreateWorkOrder);
                return this.showCreateWorkOrder;
            }
        }

        public IMvxAsyncCommand ShowCreateWorkRequest
        {
            // Same lazy creation as the other commands, written as one assignment expression that
            // also returns the command.
            get { return this.showCreateWorkRequest = this.showCreateWorkRequest ?? new MvxAsyncCommand(this.ExecuteShowCreateWorkRequest); }
        }
        public IMvxAsyncCommand ShowDeepLinking
        {
            get
            {
                this.showDeepLinking = this.showDeepLinking ?? new MvxAsyncCommand(this.ExecuteShowDeepLinking);
                return this.showDeepLinking;
            }
        }
        public IMvxAsyncCommand ShowMetersInput
        {
            get
            {
                this.showMetersInput = this.showMetersInput ?? new MvxAsyncCommand(this.ExecuteShowMetersInput);
                return this.showMetersInput;
            }
        }

        public IMvxAsyncCommand ShowWorkOrders
        {
            get
            {
                this.showWorkOrders = this.showWorkOrders ?? new MvxAsyncCommand(this.ExecuteShowWorkOrders);
                return this.showWorkOrders;
            }
        }

        public IMvxAsyncCommand ShowWorkRequests
        {
            get
            {
                this.showWorkRequests = this.showWorkRequests ?? new MvxAsyncCommand(this.ExecuteShowWorkRequests);
                return this.showWorkRequests;
            }
        }

        /// <summary>
        /// Comes from the current user service, while UserId is read from the stored settings.
        /// </summary>
        public string UserCode
        {
            get
            {
                return this.currentUserService.UserCode;
            
            }
        }

        public string UserId
        {
            get
            {
                return this.settings.UserId;
            }
        }
        public string WorkOrdersLabel
        {
            get
            {
                return TranslationsService.GetLabel(Label.MYWORKORDERS);
            }
        }

        public string WorkRequestsLabel
        {
            get
            {
                return TranslationsService.GetLabel(Label.MYWORKREQUESTS);
            }
        }

        public bool WosListEnabled
        {

            get => this.newControlService.GetControlInfoGeneral(ControlIdentifier.WO_LIST).Enabled;
        }

        public bool WosListVisible
        {
            get => this.newControlService.GetControlInfoGeneral(ControlIdentifier.WO_LIST).Visible;
        }

        public bool WreqsListEnabled
        {
            get => this.newControlService.GetControlInfoGeneral(ControlIdentifier.WRE_LIST).Enabled;
        }

        public bool WreqsListVisible
        {
            get => this.newControlService.GetControlInfoGeneral(ControlIdentifier.WRE_LIST).Visible;
        }

        #endregion Properties

        /// <summary>
        /// The order matters: the base setup runs first, and the subscriptions are in place before
        /// any navigation that the scheme service may trigger.
        /// </summary>
        public override async Task Initialize()
        {
            await base.Initialize();
            this.SubscribeMessages();
            // The upgrade notice is shown at most once, because the flag is cleared right after
            // sending it. On that run the scheme navigation check is skipped.
            if (this.settings.MustShowAfterUpgradeWarning)
            {
                this.MessageDialog.SendMessage(this.TranslationsService.GetLabel(Label.APP_UPDATE_SUCCEEDED));
                this.settings.MustShowAfterUpgradeWarning = false;
            }
            else
            {
                // When there is no upgrade notice, a pending navigation request is handled now.
                await this.navigationFromSchemeService.CheckIfRequestNavigation();
            }
        }

        public override void ViewAppeared()
        {
            base.ViewAppeared();
            // Re-raises PercentProgress on each appearance so the view reads the current value
            // again.
            this.RaisePropertyChanged(() => this.PercentProgress);
        }

        /// <summary>
        /// Shows the row holding assets and part movements when any of its entries is visible. For
        /// example, with assets hidden and only input movements visible, the result is still
        /// "visible".
        /// </summary>
        public string AssetsAndPartsMovementsLineVisibility
        {
            get => this.AssetsVisible            ||
                    this.OutPartsMovementsVisible ||
                    this.InventoriesPartMovementsVisible ||
                    this.PartInMovementsVisible   ? "visible" : "gone";
        }

        public string DeepLinkingLineVisibility
        {
            get => this.DeepLinkingVisible ? "visible" : "gone";
        }

        /// <summary>
        /// The row holding inventory and meters shows if either of them is visible.
        /// </summary>
        public string InventoryAndMetersLineVisibility
        {
            get => this.InventoriesVisible ||
                   this.MetersVisible ? "visible" : "gone";
        }

        /// <summary>
        /// The work order row shows when the list entry or the create entry is visible; the work
        /// request row below follows the same rule.
        /// </summary>
        public string WorkOrderLineVisibility
        {
            get => this.WosListVisible ||
                   this.CreateWorkOrderVisible ? "visible" : "gone";
        }

        public string WorkRequestLineVisibility
        {
            get => this.WreqsListVisible ||
                   this.CreateWRequestVisible ? "visible" : "gone";
        }

        public override void ViewDestroy(bool viewFinishing)
        {
            // When the view is finishing, unsubscribing before the base teardown stops handlers
            // from firing on a view model whose view is being destroyed. A view destroyed without
            // finishing keeps the subscriptions, since the view model is reattached without
            // Initialize running again.
            if (viewFinishing)
            {
                this.UnsubscribeMessages();
            }
            base.ViewDestroy(viewFinishing);
        }

        /// <summary>
        /// Opens the asset search in asset-list mode with empty text and references. If no asset
        /// parameters are returned, it falls back to IsAssetOrComponent false and
        /// DocumentRightsPerBody true. A TaskCanceledException from the navigation is only traced.
        /// </summary>
        private async Task ExecuteShowAssets()
        {
            try
            {
                var assetParameter = this.backOfficeParametersService.GetAssetParameters();
                ItemSearchViewModelResult<BackOfficeAsset> ret = await this.NavigationService.Navigate<AssetSearchViewModel, AssetSearchViewModelParameters, ItemSearchViewModelResult<BackOfficeAsset>>(new AssetSearchViewModelParameters
                {
                    SearchText = string.Empty,
                    RefBody = string.Empty,
                    IsVerifyItemExist = true,
                    EntityType = EntityType.ASSET,
                    RefParent = string.Empty,
                    IsComponentWithOutAsset = false,
                    RefComponent = string.Empty,
                    IsAssetOrComponent = assetParameter?.IsAssetOrComponent ?? false,
                    DocumentRightsPerBody = assetParameter?.DocumentRightPerBody ?? true,
                    AssetDest = AssetDest.IsForAssetList
                });
            }
            catch (TaskCanceledException tce)
            {
                this.MvxLog.Trace(tce.Message);
            }
        }

        /// <summary>
        /// Opens the back-office inventories screen; its bool result is not used here.
        /// </summary>
        private async Task ExecuteShowBackOfficeInventories()
        {
            await this.NavigationService.Navigate<BackOfficeInventoriesViewModel, bool>();
        }

        /// <summary>
        /// Asks which kind of part movement to create, unless only one kind is enabled, then opens
        /// the movement screen for that kind.
        /// </summary>
        private async Task ExecuteShowCreatePartMovement()
        {
            // Each entry pairs a movement type with its translated label. They are added in the
            // fixed order input, output, inventory, which is also the order shown in the chooser.
            var actions = new List<KeyValuePair<AppMovementType, string>>();

            if (this.PartInMovementsEnabled)
            {
                actions.Add(new KeyValuePair<AppMovementType, string>(AppMovementType.INPUT_PART_MOVEMENT, this.TranslationsService.GetLabel(Label.INPUT_MOVEMENTS)));
            }
            if (this.OutPartsMovementsEnabled)
            {
                actions.Add(new KeyValuePair<AppMovementType, string>(AppMovementType.OUTPUT_PART_MOVEMENT, this.TranslationsService.GetLabel(Label.OUTPUT_MOVEMENTS)));
            }
            if (this.InventoriesPartMovementsEnabled)
            {
                actions.Add(new KeyValuePair<AppMovementType, string>(AppMovementType.INVENTORY_PART_MOVEMENT, this.TranslationsService.GetLabel(Label.INVENTORY_MOVEMENTS)));
            }
            // With exactly one enabled kind, the chooser is skipped; with none, the method does
            // nothing.
            if (actions.Count == 1)
            {
                var movementTypeAction = actions[0].Key;
                await this.NavigationService.Navigate<AppMovements.AppMovementViewModel, AppMovementType, bool>(movementTypeAction);
            }
            else if (actions.Count > 1)
            {
                try
                {
                    // Every option is passed as enabled (true), and the returned index maps
                    // straight back into actions. For example, with input and inventory enabled
                    // the list is [INPUT, INVENTORY], so choice 1 opens an inventory movement.
                    var choice = await this.MessageDialog.ChooseAsync(this.TranslationsService.GetLabel(Label.WHICH_ADD), this.TranslationsService.GetLabel(Label.APPMOVEMENTS_PARTMOVEMENTS_TITLE), actions.Select(x => new KeyValuePair<string, bool>(x.Value, true)).ToList());
                    // Any index outside the list, such as a negative one, ends the method without
                    // navigating.
                    if (choice < 0 || choice >= actions.Count)
                    {
                        return;
                    }
                    var movementTypeAction = actions[choice].Key;
                    await this.NavigationService.Navigate<AppMovements.AppMovementViewModel, AppMovementType, bool>(movementTypeAction);
                }
                catch (TaskCanceledException tce)
                {
                    this.MvxLog.Trace("Movement choice Cancelled {0}", tce.Message);
                }
                catch (System.Exception ex)
                {
                    this.MvxLog.Trace("Movement choice error {0}", ex.Message);
                    // The message is the ERROR label followed by the inner exception's message
                    // when there is one; otherwise it is the label alone.
                    this.MessageDialog.SendLightMessage(this.TranslationsService.GetLabel(Label.ERROR) + (ex.InnerException != null ? ex.InnerException.Message : string.Empty));
                }
            }
        }

        /// <summary>
        /// An empty WorkOrderId opens the work order screen for a new order.
        /// </summary>
        private async Task ExecuteShowCreateWorkOrder()
        {
            try
            {
                await this.NavigationService.Navigate<AppWorkOrders.AppWorkOrderViewModel, WorkOrderViewModelParameters, bool>(new WorkOrderViewModelParameters { WorkOrderId = string.Empty });
            }
            finally
            {
                // Placed in finally so the counter is re-raised even when the navigation throws.
                await this.RaisePropertyChanged(() => this.NumberOfNewWorkOrder);
            }
        }

        private async Task ExecuteShowCreateWorkRequest()
        {
            try
            {
                // An empty Parameter opens the work request screen for a new request; the counter
                // is re-raised in finally, as for work orders.
                await this.NavigationService.Navigate<WorkRequestViewModel, WorkRequestViewModelParameters, bool>(new WorkRequestViewModelParameters {Parameter = string.Empty });
            }
            finally
            {
                await this.RaisePropertyChanged(() => this.NumberOfWReqToSync);
            }
        }

        private async Task ExecuteShowDeepLinking()
        {
            // Hands off to the deep linking service; this view model does no navigation of its own
            // here.
            await this.deepLinkingService.LaunchUBleam();
        }

        private async Task ExecuteShowMetersInput()
        {
            try
            {
                // Opens meter input with no asset preselected, passing a null parameter.
                await this.NavigationService.Navigate<Meters.MetersInputViewModel, BackOfficeAsset>(null);
            }
            finally
            {
            }
        }

        private async Task ExecuteShowWorkOrders()
        {
            try
            {
                // After the work order list returns, the new work order counter is re-raised even
                // if navigation failed.
                await this.NavigationService.Navigate<WosViewModel, bool>();
            }
            finally
            {
                await this.RaisePropertyChanged(() => this.NumberOfNewWorkOrder);
            }
        }

        private async Task ExecuteShowWorkRequests()
        {
            try
            {
                // After the work request list returns, the count of requests to sync is re-raised
                // in finally.
                await this.NavigationService.Navigate<WreqsViewModel, bool>();
            }
            finally
            {
                await this.RaisePropertyChanged(() => this.NumberOfWReqToSync);
            }
        }
        private void OnReceiveSyncEndMessage(PaginatedSyncEndMessage message)
        {

            // Sends (update operations) never touch the home progress bar; only the other work types
            // drive it.
            if (message.WorkType != Sal.Scheduler.AsyncWork.AsyncWorkType.WorkOrderSend && message.WorkType != Sal.Scheduler.AsyncWork.AsyncWorkType.WorkRequestSend)
            {
                // Setting max and value to 1 first puts the bar at full, then both are cleared to
                // 0 so the bar stays empty until the next sync starts.
                this.ProgressMax = 1;
                this.ProgressValue = 1;
                this.ProgressMax = 0;
                this.ProgressValue = 0;
            }
        }

        private void OnReceiveSyncProgressMessage(PaginatedSyncProgressMessage message)
        {
            if (message.WorkType != Sal.Scheduler.AsyncWork.AsyncWorkType.WorkOrderSend && message.WorkType != Sal.Scheduler.AsyncWork.AsyncWorkType.WorkRequestSend)
            {
                // Either field may be missing; only the ones present overwrite the current value.
                // For example, a start with Max 50 followed by progress with Count 20 leaves max
                // 50 and value 20.
                if (message.Max.HasValue) this.ProgressMax = message.Max.Value;
                if (message.Count.HasValue) this.ProgressValue = message.Count.Value;
            }
        }

        private void OnReceiveSyncStartMessage(PaginatedSyncStartMessage message)
        {
            if (message.WorkType != Sal.Scheduler.AsyncWork.AsyncWorkType.WorkOrderSend && message.WorkType != Sal.Scheduler.AsyncWork.AsyncWorkType.WorkRequestSend)
            {
                // A start without a Max resets the maximum to 0, and the value always restarts at
                // 0.
                if (message.Max.HasValue) this.ProgressMax = message.Max.Value; else this.ProgressMax = 0;
                this.ProgressValue = 0;
            }
        }

        private void OnWorkOrderNumberChanged(WorkOrderNumberChanged mess)
        {
            // Only raises the change; the getter then re-reads the count from the service.
            this.RaisePropertyChanged(() => this.NumberOfNewWorkOrder);
        }

        private void OnWReqNumberChanged(WorkRequestNumberChanged mess)
        {
            // Same pattern for work requests: the new number is not taken from the message but
            // re-read through NumberOfWReqToSync.
            this.RaisePropertyChanged(() => this.NumberOfWReqToSync);
        }

        /// <summary>
        /// SubscribeOnMainThread runs each handler on the UI thread, so the handlers can set bound
        /// properties directly. The tokens are kept in fields because an MvvmCross subscription
        /// lasts only while its token is referenced.
        /// </summary>
        private void SubscribeMessages()
        {
            this.tokenSyncStart = this.mvxMessenger.SubscribeOnMainThread<PaginatedSyncStartMessage>(this.OnReceiveSyncStartMessage);
            this.tokenSyncProgress = this.mvxMessenger.SubscribeOnMainThread<PaginatedSyncProgressMessage>(this.OnReceiveSyncProgressMessage);
            this.tokenSyncEnd = this.mvxMessenger.SubscribeOnMainThread<PaginatedSyncEndMessage>(this.OnReceiveSyncEndMessage);
            this.tokenNbWreqChange = this.mvxMessenger.SubscribeOnMainThread<WorkRequestNumberChanged>(this.OnWReqNumberChanged);
            this.tokenNbWorkOrderChange = this.mvxMessenger.SubscribeOnMainThread<WorkOrderNumberChanged>(this.OnWorkOrderNumberChanged);
        }

        /// <summary>
        /// Each token is unsubscribed, disposed and set to null. A null token is skipped, so a
        /// second call does nothing.
        /// </summary>
        private void UnsubscribeMessages()
        {
            if (this.tokenSyncStart != null)
            {
                this.mvxMessenger.Unsubscribe<PaginatedSyncStartMessage>(this.tokenSyncStart);
                this.tokenSyncStart.Dispose();
                this.tokenSyncStart = null;
            }

            if (this.tokenSyncProgress != null)
            {
                this.mvxMessenger.Unsubscribe<PaginatedSyncProgressMessage>(this.tokenSyncProgress);
                this.tokenSyncProgress.Dispose();
                this.tokenSyncProgress = null;
            }

            if (this.tokenSyncEnd != null)
            {
                this.mvxMessenger.Unsubscribe<PaginatedSyncEndMessage>(this.tokenSyncEnd);
                this.tokenSyncEnd.Dispose();
                this.tokenSyncEnd = null;
            }

            if (this.tokenNbWreqChange != null)
            {
                this.mvxMessenger.Unsubscribe<WorkRequestNumberChanged>(this.tokenNbWreqChange);
                this.tokenNbWreqChange.Dispose();
                this.tokenNbWreqChange = null;
            }

            if (this.tokenNbWorkOrderChange != null)
            {
                this.mvxMessenger.Unsubscribe<WorkOrderNumberChanged>(this.tokenNbWorkOrderChange);
                this.tokenNbWorkOrderChange.Dispose();
                this.tokenNbWorkOrderChange = null;
            }
        }
    }
}
