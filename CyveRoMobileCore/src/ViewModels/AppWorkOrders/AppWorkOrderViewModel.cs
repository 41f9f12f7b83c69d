/*
 * Presents one work order as a set of child tabs and handles saving, sending and syncing it.
 * LoadAsync fetches the order and applies any barcode body and asset. It picks a default cost
 * center and registers the order in the shared current-editing document under its id. CreateChilds
 * then builds one child view model per visible control for the order's body. Sending saves the
 * order, asks the scheduler for a send and keeps the returned ticket. The messenger handlers
 * subscribed in Initialize match sync-end messages by ticket, then either close the screen or
 * reload the order. When a finishing view is destroyed, the subscriptions and the shared-document
 * entry are removed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DMA.Common.Enums;
using DMA.Common.Interfaces;
using CyveRo.Mobile.Core.Helpers;
using CyveRo.Mobile.Core.Interfaces;
using CyveRo.Mobile.Core.Models;
using CyveRo.Mobile.Core.Sal.Scheduler;
using CyveRo.Mobile.Core.Sal.Scheduler.AsyncWork;
using CyveRo.Mobile.Core.ViewModels.Common;
using CyveRo.Mobile.Core.ViewModels.Common.WorkOrders;
using MvvmCross;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;

namespace CyveRo.Mobile.Core.ViewModels.AppWorkOrders
{
    /// <summary>
    /// GetScreen returns the screen value set here, read back through GetScreenAttribute.
    /// </summary>
    [AppScreen( AppScreen.GetSetScanATAWorkOrders )]
    public class AppWorkOrderViewModel :
        WorkOrderBaseViewModel<IAppWorkOrderChildViewModel>,
        IWorkOrderViewModel,
        IParentViewModel
    {
        private readonly IAppWorkOrderService appWorkOrderService;
        private readonly IAssetsService assetsService;
        private readonly IBackOfficeParametersService backOfficeParametersService;
        private readonly IChooseActionMenuService<IMobileWorkOrderBaseViewModelProperties> chooseActionMenuService;
        private readonly ICurrentEditingDocument currentEditingDocument;
        private readonly IMvxMessenger mvxMessenger;
        private readonly ISchedulerService schedulerService;
        /// <summary>
        /// Tickets returned by RequestSync for WorkOrderSend; a send-end message is handled only
        /// when its ticket is in this list, so sends requested by other screens are ignored.
        /// </summary>
        private readonly List<Guid> sendTickets;
        private readonly IMainSettings settings;
        /// <summary>
        /// Tickets for WorkOrderSync requests made by this screen, including the re-request made
        /// after a NotAddedToSchedulerQueueMessage; the first matching sync-end message clears the
        /// list.
        /// </summary>
        private readonly List<Guid> syncTickets;
        private readonly IWOSyncWantedService woSyncWantedService;
        /// <summary>
        /// Becomes true at the end of CreateChilds and is not reset in this class.
        /// </summary>
        private bool areChildLoaded = false;
        /// <summary>
        /// Null until LoadAsync runs, and set back to null after an accepted send, a network error
        /// or an offline send; members that use wOrder! require a loaded order.
        /// </summary>
        private AppWorkOrder? wOrder;
        /// <summary>
        /// Set by InitWO and read by LoadAsync, so InitWO has to run before loading; it stays empty
        /// otherwise.
        /// </summary>
        private string workOrderId = string.Empty;

        public AppWorkOrderViewModel(
            ICheckAuthService checkAuthService,
            IProgressView progressView,
            IMessageDialog messDial,
            ITranslationsService transService,
            IBackOfficeConfigService backOfficeConfigService,
            IMvxNavigationService navigationService,
            IMvxLogProvider mvxLogProvider,
            IAppWorkOrderService appWorkOrderService,
            IMvxMessenger mvxMessenger,
            IWOSyncWantedService woSyncWantedService,
            IWorkOrderSpentTimeService workOrderSpentTimeService,
            IChooseActionMenuService<IMobileWorkOrderBaseViewModelProperties> chooseActionMenuService,
            IGMTimerFactory timerFactory,
            ICurrentEditingDocument currentEditingDocument,
            ICultureAndGlobalizationService cultureAndGlobalizationService,
            IAssetsService assetsService,
            INewControlService newControlService,
            IMainSettings imainsettings,
            IBackOfficeParametersService backOfficeParametersService,
            ISchedulerService schedulerService )
            : base(
                checkAuthService,
                progressView,
                messDial,
                transService,
                backOfficeConfigService,
                navigationService,
                mvxLogProvider,
                mvxMessenger,
                workOrderSpentTimeService,
                timerFactory,
                cultureAndGlobalizationService,
                newControlService )
        {
            this.appWorkOrderService = appWorkOrderService;
            this.woSyncWantedService = woSyncWantedService;
            this.chooseActionMenuService = chooseActionMenuService;
            this.currentEditingDocument = currentEditingDocument;
            this.assetsService = assetsService;
            settings = imainsettings;
            this.backOfficeParametersService = backOfficeParametersService;
            this.mvxMessenger = mvxMessenger;
            this.schedulerService = schedulerService;
            sendTickets = new List<Guid>();
            syncTickets = new List<Guid>();
        }

        /// <summary>
        /// Raised once CreateChilds has finished adding the children.
        /// </summary>
        public override event EventHandler? ChildLoaded;

        public override bool AreChildLoaded
        {
            get { return areChildLoaded; }
        }

        /// <summary>
        /// This kind of work order has no job tasks, so nothing is ever reported as incomplete.
        /// </summary>
        public override bool JobTasksNotCompleted
        {
            get
            {
                return false;
            }
        }

        public override bool PlayEnabled
        {
            get
            {
                // Requires a loaded order; whether the play button is enabled comes from the
                // control rules for the order's body.
                return NewControlService.GetControlInfoForBody( ControlIdentifier.WorkOrderTimerPlayButton, wOrder!.RefBody ).Enabled;
            }
        }

        /// <summary>
        /// Exposes the base value publicly; ExecuteSendWorkOrder passes it as isRequiredFieldsNok
        /// when recomputing SyncWanted.
        /// </summary>
        public bool Required
        {
            get
            {
                return base.Required;
            }
        }

        public override string TitleView
        {
            get
            {
                return TranslationsService.GetLabel( Label.MainCurrentWorkOrdersMenuLabel );
            }
        }

        /// <summary>
        /// The connection is not checked automatically; ExecuteSendWorkOrder calls CheckConnection
        /// itself before requesting a send.
        /// </summary>
        protected override bool CheckConnectionAuto
        {
            get { return false; }
        }

        /// <summary>
        /// The base spent-time logic works on this order; it is null before loading and after the
        /// order is cleared.
        /// </summary>
        protected override IWorkOrderSpentTimeModel? Model
        {
            get { return wOrder; }
        }

        protected override bool NeedCloseOnAuthDenied
        {
            get { return true; }
        }

        public override AppScreen GetScreen()
        {
            return this.GetScreenAttribute();
        }

        public override async Task Initialize()
        {
            await base.Initialize();
            // Subscriptions made here stay active until ViewDestroy runs with viewFinishing true.
            SubscribeMessage();
        }

        public async Task RaiseBodyChange()
        {
            // Re-reads the order from the shared document by its id, so a replacement stored there
            // by another view model becomes the one this screen uses.
            wOrder = currentEditingDocument.AppWorkOrders[wOrder!.Id];

            await RaiseAllPropertiesChanged();
            await ChildAllPropertiesChanged();
        }

        public void UpdateSyncWanted()
        {
            AppWorkOrderReportViewModel? report = null;
            lock (Childs)
            {
                // The report tab is found by comparing type names; the result is null when the
                // report control is hidden for the body and no report child was created.
                report = Childs.FirstOrDefault( x => x.GetType().Name == typeof(AppWorkOrderReportViewModel).Name ) as AppWorkOrderReportViewModel;
            }

            if (report != null)
            {
                // Makes the report tab re-read both values after SyncWanted has changed.
                report.RaisePropertyChanged( "SyncWanted" );
                report.RaisePropertyChanged( "SyncEnabled" );
            }
        }

        public override bool ValidateSyncWantedValue( WOSyncWantedSituation situation, bool isRequiredFieldsNok, bool? userCheckedValue )
        {
            return woSyncWantedService.ValidateValue( situation, isRequiredFieldsNok, userCheckedValue );
        }

        public override void ViewAppearing()
        {
            base.ViewAppearing();

            // Runs only once an order is loaded, since a view can appear before LoadAsync or after
            // the order was cleared.
            if (wOrder != null)
                appWorkOrderService.VerifyBodyId( wOrder.RefBody );
        }

        protected override bool ClosureIsAllowedForActivity()
        {
            // When the back-office parameter is on, closure is allowed only for an order with no
            // report text and no spent time; for example, an empty report with SpentTime 0 gives
            // true, while SpentTime 5 gives false.
            if (backOfficeParametersService.GetWorkRequestsParameters().ClosureIsAllowedForActivity)
            {
                return string.IsNullOrWhiteSpace( wOrder!.Report ) && wOrder.SpentTime == 0;
            }

            return false;
        }

        public bool IsReportCreated
        {
            get
            {
                AppWorkOrderReportViewModel? report = null;
                lock (Childs)
                {
                    report = Childs.FirstOrDefault( x => x.GetType().Name == typeof(AppWorkOrderReportViewModel).Name ) as AppWorkOrderReportViewModel;
                }

                // Gives false when there is no report tab.
                return report?.IsReportCreated == true;
            }
        }

        protected override bool ClosureIsAllowedForBodyId( string argument )
        {
            // The argument is a semicolon-separated list of bodyId=flag pairs, where the flag "1"
            // allows closure; for example, "B1=1;B2=0" gives true for RefBody "B1" and false for
            // "B2" or any other body.
            if (string.IsNullOrEmpty( argument ))
                return false;

            string[] bodyIdList = argument.Split( new[] { ";" }, StringSplitOptions.RemoveEmptyEntries );

            foreach (string item in bodyIdList)
            {
                // Each item is expected to hold both a key and a value after the split; only the
                // exact text "1" counts as allowed.
                string[] keyValuePair = item.Split( new[] { "=" }, StringSplitOptions.RemoveEmptyEntries );
                KeyValuePair<string, bool> value = new KeyValuePair<string, bool>( keyValuePair[0], keyValuePair[1] == "1" );
                if (wOrder!.RefBody == value.Key && value.Value)
                    return true;
            }

            return false;
        }

        protected override bool StatesContainsId( string argument )
        {
            if (string.IsNullOrEmpty( argument ))
                return false;

            // The argument is a semicolon-separated list of state ids; for example, "S1;S2" gives
            // true if the service knows either S1 or S2 as a state.
            string[] stateIdList = argument.Split( new[] { ";" }, StringSplitOptions.RemoveEmptyEntries );

            foreach (string stateId in stateIdList)
            {
                if (appWorkOrderService.States.Any( o => o.Id == stateId ))
                    return true;
            }

            return false;
        }

        public override void ViewDestroy( bool viewFinishing = true )
        {
            // The subscriptions of a finishing view are removed first, so scheduler messages
            // arriving during teardown do not touch the cleared order.
            if (viewFinishing)
            {
                UnsubscribeMessage();
                ClearCurrentEditingDocument();
            }

            base.ViewDestroy( viewFinishing );
        }

        /// <summary>
        /// Create all the view model childs
        /// </summary>
        protected override void CreateChilds()
        {
            // Childs is locked because UpdateSyncWanted and IsReportCreated read it under the same
            // lock.
            lock (Childs)
            {
                // The order of this list is the tab order, and the first visible entry becomes the
                // selected tab.
                List<Tuple<Type, ControlIdentifier>> viewModelsAndControlId = new()
                {
                    new Tuple<Type, ControlIdentifier>( typeof(AppWorkOrderInfoViewModel),       ControlIdentifier.WorkOrderInformationMenu ),
                    new Tuple<Type, ControlIdentifier>( typeof(AppWorkOrderPartViewModel),       ControlIdentifier.WorkOrderPartMenu ),
                    new Tuple<Type, ControlIdentifier>( typeof(AppWorkOrderTechniciansViewModel),ControlIdentifier.WorkOrderTechnicianMenu ),
                    new Tuple<Type, ControlIdentifier>( typeof(AppWorkOrderFileViewModel),       ControlIdentifier.WorkOrderScanButton ),
                    new Tuple<Type, ControlIdentifier>( typeof(AppWorkOrderDowntimeViewModel),   ControlIdentifier.WorkOrderDowntimeMenu ),
                    new Tuple<Type, ControlIdentifier>( typeof(AppWorkOrderReportViewModel),     ControlIdentifier.WorkOrderReportMenu ),
                };

                foreach (Tuple<Type, ControlIdentifier> item in viewModelsAndControlId)
                {
                    // A hidden control produces no child; a visible one passes its rights to the
                    // child, but rights for an already sent order are made read-only.
                    var viewRight = NewControlService.GetControlInfoForBody( item.Item2, wOrder!.RefBody );
                    if (viewRight.Visible)
                    {
                        if (wOrder.IsSended)
                            viewRight.Enabled = false;

                        // IoCConstruct resolves the constructor dependencies; every type listed
                        // above must derive from AppWorkOrderChildViewModel, because the cast
                        // result is used without a null check.
                        AppWorkOrderChildViewModel viewModel = (Mvx.IoCProvider.IoCConstruct( item.Item1 ) as AppWorkOrderChildViewModel)!;
                        viewModel.WorkOrderId = wOrder.Id;
                        viewModel.ParentViewModel = this;
                        viewModel.ViewRight = viewRight;

                        Childs.Add( viewModel );
                    }
                }

                if (Childs.Any())
                    Childs.First().Selected = true;
            }

            // Set after the lock is released and before the event is raised, so handlers already
            // see AreChildLoaded as true.
            areChildLoaded = true;

            ChildLoaded?.Invoke( this, EventArgs.Empty );
        }

        protected async Task ExecuteSendWorkOrder()
        {
            // When sending is not enabled, the user only gets a message and nothing is saved.
            if (SendWorkOrderEnabled)
            {
                ProgressView.ShowProgressView( TranslationsService.GetLabel( Label.DialogSyncAction ) );

                // Recomputes SyncWanted for the sync-button situation from Required and the value
                // the user chose earlier.
                wOrder!.SyncWanted = ValidateSyncWantedValue( WOSyncWantedSituation.OnWOCardSyncButtonClick, Required, wOrder.OldSyncWanted );

                // If the screen was opened by stopping the timer, closure is not allowed by the
                // activity rule and a default closure state exists, the order is closed with that
                // state. If it was opened from the Work quick action, it gets the default accepted
                // state. Either way the origin is reset to Default, so it applies to one send
                // only.
                if (!ClosureIsAllowedForActivity() && settings.QuickActionOrigin == AppQuickActionOrigin.TimerStop.ToString() && !string.IsNullOrEmpty( appWorkOrderService.DefaultClosureState ))
                {
                    wOrder.RefState = appWorkOrderService.DefaultClosureState;
                    wOrder.WOClosure = true;
                    settings.QuickActionOrigin = AppQuickActionOrigin.Default.ToString();
                }
                else if (settings.QuickActionOrigin == AppQuickActionOrigin.Work.ToString() && !string.IsNullOrEmpty( appWorkOrderService.DefaultAcceptedState ))
                {
                    wOrder.RefState = appWorkOrderService.DefaultAcceptedState;
                    settings.QuickActionOrigin = AppQuickActionOrigin.Default.ToString();
                }

                // The order is saved before the send is requested, so the scheduler sends the
                // version stored here.
                await appWorkOrderService.SaveWorkOrder( wOrder );

                // The ticket is kept so OnReceiveSyncEndMessage can recognise the result; the
                // progress view stays open until that message arrives.
                if (await CheckConnection())
                    sendTickets.Add( schedulerService.RequestSync( AsyncWorkType.WorkOrderSend, null, GetType().Name ) );
                else
                {
                    // Offline, the order stays saved locally, but the screen is cleared, the menu
                    // count is refreshed and the view closes.
                    ProgressView.HideAllProgressViews();
                    MessageDialog.SendLightMessage( TranslationsService.GetLabel( Label.MainWorkOrderIsEmptyOrEmptyBody ) );
                    ClearCurrentEditingDocument();
                    wOrder = null;
                    SendWorkOrderNumberChanged();

                    await NavigationService.Close( this, true );
                }
            }
            else
                MessageDialog.SendLightMessage( TranslationsService.GetLabel( Label.ProcessingSaveWOSWithNoSyncWanted ) );
        }

        protected override async Task ExecuteShowChooseActionMenu()
        {
            try
            {
                // The menu receives ExecuteSendWorkOrder as the action to run when sending is
                // chosen.
                await chooseActionMenuService.CreateChooseActionMenu(
                    this,
                    ExecuteSendWorkOrder );
            }
            catch (TaskCanceledException tce)
            {
                // A cancelled action is only traced; any other failure shows the generic error
                // message.
                MvxLog.Trace( "Action cancelled : {0}", tce.Message );
            }
            catch (Exception)
            {
                MessageDialog.SendLightMessage( TranslationsService.GetLabel( Label.MainErrorDialogMessageLabel ) );
            }
        }

        protected override void InitWO( string woId )
        {
            workOrderId = woId;
        }

        protected override bool IsDirty()
        {
            // Requires a loaded order.
            return appWorkOrderService.WorkOrderIsDirty( wOrder! );
        }

        protected override async Task LoadAsync()
        {
            await chooseActionMenuService.LoadAsync();

            // The barcode body id is passed only when it is non-empty, and null otherwise.
            wOrder = await appWorkOrderService.GetAppWorkOrderAsync( workOrderId, !string.IsNullOrEmpty( bodyId ) ? bodyId : null );
            //set default asset and body from barcode
            if (!String.IsNullOrEmpty( bodyId ) && !string.IsNullOrEmpty( assetId ))
            {
                // Body and asset from a barcode replace the loaded values only when both ids are
                // present.
                wOrder.RefBody = bodyId;
                wOrder.AssetId = assetId;
                wOrder.AssetCode = assetCode ?? string.Empty;
                await RaiseAllPropertiesChanged();
                await ChildAllPropertiesChanged();
            }

            // Looks up composed assets of the order's body usable for work requests and work
            // orders. Exactly one match sets its code as the default cost center; zero or several
            // matches leave the default unchanged.
            var costCenterIds = await assetsService.GetAssetsLightWhere(string.Empty, wOrder.RefBody, EntityType.Composed, string.Empty, AssetDest.IsForWorkRequestAndWorkOrder, backOfficeParametersService.GetAssetParameters().DocumentRightPerBody );
            if (costCenterIds.Count == 1)
            {
                var costCenterId = costCenterIds.Single().Id;

                var costCenterResult = await assetsService.GetAssetLight(costCenterId);

                wOrder.DefaultCostCenter = costCenterResult.Code;
            }

            //If asset already contains components, saves them in appDatabase
            await assetsService.GetRefComponentsFromAsset( wOrder.AssetCode, wOrder.RefBody );

            // Registering the order under its id lets child view models find it through their
            // WorkOrderId, and ClearCurrentEditingDocument removes it again.
            currentEditingDocument.AppWorkOrders.Add( wOrder.Id, wOrder );
        }

        protected override void SaveOrDeleteWorkOrder()
        {
            if (wOrder != null)
            {
                // A running timer first records its spent time and then saves, a dirty order is
                // saved, and an unchanged order is deleted. Each call blocks on Wait until the
                // storage work has finished.
                if (SpentTimeService.IsStarted( wOrder ))
                    Task.Run( async () =>
                    {
                        await SpentTimeService.UpdateCurrentWorkOrderSpentTimeAsync( wOrder );
                        await appWorkOrderService.SaveWorkOrder( wOrder );
                    } ).Wait();
                else if (appWorkOrderService.WorkOrderIsDirty( wOrder ))
                    Task.Run( async () => await appWorkOrderService.SaveWorkOrder( wOrder ) ).Wait();
                else
                    Task.Run( async () => await appWorkOrderService.DeleteWorkOrder( wOrder ) ).Wait();
            }
        }

        /// <summary>
        /// Clear the current editing document
        /// </summary>
        private void ClearCurrentEditingDocument()
        {
            // Does nothing when no order is loaded; the entry is nulled before it is removed.
            if (wOrder != null && currentEditingDocument.AppWorkOrders.ContainsKey( wOrder!.Id ))
            {
                currentEditingDocument.AppWorkOrders[wOrder!.Id] = null;
                currentEditingDocument.AppWorkOrders.Remove( wOrder!.Id );
            }
        }

        private async Task OnReceiveNotAddedToSchedulerQueueMessage( NotAddedToSchedulerQueueMessage message )
        {
            // Only this screen's tickets are handled. All pending tickets are dropped, and after
            // one second a single fresh WorkOrderSync is requested in their place.
            if (syncTickets.Contains( message.Ticket ))
            {
                // Cancel all others requests which is not in progress
                syncTickets.Clear();
                // Wait a little bit
                await Task.Delay( TimeSpan.FromSeconds( 1 ) );
                syncTickets.Add( schedulerService.RequestSync( AsyncWorkType.WorkOrderSync, null, GetType().Name ) );
            }
        }

        /// <summary>
        /// Receive message from AsyncWork
        /// </summary>
        private async Task OnReceiveSyncEndMessage( PaginatedSyncEndMessage message )
        {
            if (message.WorkType == AsyncWorkType.WorkOrderSend)
            { // SEND
                // Only the send this screen requested is handled, and its ticket is consumed.
                if (!sendTickets.Contains( message.WorkTicket ))
                    return;
                sendTickets.Clear();

                var sendRes = message.SendRes;
                // A missing result or an unknown error shows the server-error label; otherwise any
                // message returned by the server is shown.
                if (sendRes == null || sendRes.IsUnknownError)
                    MessageDialog.SendLightMessage( TranslationsService.GetLabel( Label.CheckOSFailedServerError ) );
                else if (!string.IsNullOrEmpty( sendRes.MessageToDisplay ))
                    MessageDialog.SendLightMessage( sendRes.MessageToDisplay );

                // Only a missing result hides the progress here. The accepted path hides it below,
                // and the rejected path leaves it for the WorkOrderSync end.
                if (sendRes == null)
                    ProgressView.HideAllProgressViews();

                if (sendRes != null)
                {
                    // A network error or an accepted order leaves the screen; any other result
                    // reloads the order and stays.
                    if (sendRes.IsNetworkError || sendRes.Accepted.Contains( wOrder!.Id ))
                    {
                        // UGLY WAY TO REMOVE ALL ASSET AND WORK ORDER WITHOUT REDIRECTION
                        // Clear the current document and ...
                        ClearCurrentEditingDocument();
                        // With wOrder null, members that check it, such as SaveOrDeleteWorkOrder
                        // and ViewAppearing, skip the order.
                        wOrder = null;
                        // ... Restore user asset / work order number
                        SyncAssetsAndWorkOrders();
                        SendWorkOrderNumberChanged();
                        ProgressView.HideAllProgressViews();
                        await NavigationService.Close( this, true );
                        // END UGLY WAY
                    }
                    else
                    {
                        // Reinit the work order
                        wOrder = await appWorkOrderService.GetAppWorkOrderAsync( wOrder!.Id, null );
                        currentEditingDocument.AppWorkOrders[wOrder!.Id] = wOrder;
                        // Disable editing if wo is sent to bo
                        foreach (var child in Childs)
                            child.ViewRight.Enabled &= !wOrder.IsSended;
                        // ... Restore user asset / work order number
                        SyncAssetsAndWorkOrders();
                    }
                }
            }
            else if (message.WorkType == AsyncWorkType.WorkOrderSync)
            { // SYNC
                // Only the sync this screen requested is handled; the sync shows the progress
                // view, which is hidden here before all bindings refresh.
                if (!syncTickets.Contains( message.WorkTicket ))
                    return;
                syncTickets.Clear();

                ProgressView.HideAllProgressViews();
                await RaiseAllPropertiesChanged();
                await ChildAllPropertiesChanged();
            }
        }

        /// <summary>
        /// Publish message to refresh Work orders number
        /// </summary>
        private void SendWorkOrderNumberChanged()
        {
            // Publish message to update work orders number in menu
            mvxMessenger.Publish( new WorkOrderNumberChanged( this ) );
        }

        /// <summary>
        /// Subscribe to message on the global messenger
        /// </summary>
        private void SubscribeMessage()
        {
            // Receive notifications from SchedulerService about request want to be added to the queue.
            tokenNotAddedToSchedulerQueueMessage = mvxMessenger.SubscribeOnMainThread<NotAddedToSchedulerQueueMessage>( async ( mess ) =>
            {
                // The messenger calls this on the main thread; the token is kept so
                // UnsubscribeMessage can remove the subscription.
                await OnReceiveNotAddedToSchedulerQueueMessage( mess );
            } );
            // Receive notifications from AsyncWork when Sync end
            tokenSyncEnd = mvxMessenger.SubscribeOnMainThread<PaginatedSyncEndMessage>( async ( mess ) =>
            {
                // Send and sync results both arrive here and are told apart by their WorkType.
                await OnReceiveSyncEndMessage( mess );
            } );
        }

        /// <summary>
        /// Do a re-sync to be able to restore user asset / work order number
        /// </summary>
        private void SyncAssetsAndWorkOrders()
        {
            // Restore user asset / work order number
            ProgressView.ShowProgressView( TranslationsService.GetLabel( Label.DialogSyncAction ) );
            // The AssetSync ticket is not kept, so its end message is ignored here; only the
            // WorkOrderSync ticket below is tracked.
            schedulerService.RequestSync( AsyncWorkType.AssetSync, null, GetType().Name );
            // Do a re-sync
            syncTickets.Add( schedulerService.RequestSync( AsyncWorkType.WorkOrderSync, null, GetType().Name ) );
        }

        /// <summary>
        /// Unsubscribe to message on the global messenger
        /// </summary>
        private void UnsubscribeMessage()
        {
            // Each token is nulled after disposal, so a second call does nothing.
            if (tokenNotAddedToSchedulerQueueMessage != null)
            {
                mvxMessenger.Unsubscribe<NotAddedToSchedulerQueueMessage>( tokenNotAddedToSchedulerQueueMessage );
                tokenNotAddedToSchedulerQueueMessage.Dispose();
                tokenNotAddedToSchedulerQueueMessage = null;
            }
            if (tokenSyncEnd != null)
            {
                mvxMessenger.Unsubscribe<PaginatedSyncEndMessage>( tokenSyncEnd );
                tokenSyncEnd.Dispose();
                tokenSyncEnd = null;
            }
        }
    }
}
