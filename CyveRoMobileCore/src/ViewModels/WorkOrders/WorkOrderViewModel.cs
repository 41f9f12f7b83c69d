/*
 * Drives the detail screen for one work order. InitWO stores the id. LoadAsync then fetches the
 * order with its children, creates a work report when none exists, publishes the order as the
 * shared editing document and caches the body's default accepted and closure states. CreateChilds
 * builds the tab view models from that loaded order. Sending goes through the choose-action menu
 * into ExecuteSendWorkOrder, which saves the order and asks the scheduler for a send, keeping the
 * returned ticket. Messenger handlers subscribed in Initialize match scheduler end messages
 * against sendTickets and syncTickets to report results, start a follow-up sync, reload the order
 * or close the screen. SaveOrDeleteWorkOrder and ViewDestroy handle leaving.
 */
using DMA.Common.Enums;
using DMA.Common.Interfaces;
using CyveRo.Mobile.Core.Helpers;
using CyveRo.Mobile.Core.Interfaces;
using CyveRo.Mobile.Core.Models;
using CyveRo.Mobile.Core.Sal;
using AsyncWork = CyveRo.Mobile.Core.Sal.Scheduler.AsyncWork;
using CyveRo.Mobile.Core.Sal.Scheduler;
using CyveRo.Mobile.Core.ViewModels.Common;
using CyveRo.Mobile.Core.ViewModels.Common.WorkOrders;
using MvvmCross;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace CyveRo.Mobile.Core.ViewModels.WorkOrders
{
    [AppScreen(AppScreen.WorkOrder)]
    public class WorkOrderViewModel : WorkOrderBaseViewModel<IWorkOrderChildViewModel>, IWorkOrderViewModel, IParentViewModel
    {
        #region -- Properties --

        private readonly IAssetsService assetsService;

        private readonly IBackOfficeParametersService backOfficeParametersService;
        private readonly IBackOfficeWorkOrderIsDirtyService backOfficeWorkOrderIsDirtyService;
        private readonly IChooseActionMenuService<IMobileWorkOrderBaseViewModelProperties> chooseActionMenuService;
        private readonly ICurrentEditingDocument currentEditingDocument;
        private readonly IMvxMessenger mvxMessenger;

        private readonly ISchedulerService schedulerService;

        /// <summary>
        /// Tickets from WorkOrderSend requests made by this screen. OnReceiveSyncEndMessage reacts
        /// only to an end message whose ticket is listed here, then clears the list.
        /// </summary>
        private readonly List<Guid> sendTickets;

        private readonly IMainSettings settings;

        /// <summary>
        /// Tickets from WorkOrderSync requests, filled by SyncAssetsAndWorkOrders and by the retry
        /// in OnReceiveNotAddedToSchedulerQueueMessage; matched and cleared the same way as
        /// sendTickets.
        /// </summary>
        private readonly List<Guid> syncTickets;

        private readonly IWorkOrderService workOrderService;

        private readonly IWorkReportFromWorkOrderService workReportFromWorkOrderService;
        private readonly IWOSyncWantedService woSyncWantedService;
        /// <summary>
        /// Becomes true once CreateChilds has built the tabs, and is read through AreChildLoaded.
        /// </summary>
        private bool areChildLoaded = false;
        /// <summary>
        /// Default states for the order's body, loaded in LoadAsync. ExecuteSendWorkOrder applies
        /// one of them only for the matching quick action, and skips it when the value is null or
        /// empty.
        /// </summary>
        private string defaultAcceptedState;
        private string defaultClosureState;

        /// <summary>
        /// Null until LoadAsync succeeds. Members such as PlayEnabled, JobTasksNotCompleted and the
        /// tab predicates read it without a null check, so they are meant to run after loading.
        /// </summary>
        private WorkOrder wOrder = null;

        /// <summary>
        /// Set by InitWO and used by LoadAsync and by the reload after a WorkOrderSync ends.
        /// </summary>
        private string workOrderId = string.Empty;

        /// <summary>
        /// Services shared with the base class are passed up, while the rest are kept here. Both
        /// ticket lists start empty.
        /// </summary>
        public WorkOrderViewModel(ICheckAuthService checkAuthService, IProgressView progressView, IMessageDialog messDial, ITranslationsService transService, IBackOfficeConfigService backOfficeConfigService, IBackOfficeParametersService backOfficeParametersService, IMvxNavigationService navigationService, IMvxLogProvider mvxLogProvider, IMvxMessenger mvxMessenger, IWorkOrderService workOrderService, IWOSyncWantedService woSyncWantedService, IChooseActionMenuService<IMobileWorkOrderBaseViewModelProperties> chooseActionMenuService, IWorkOrderSpentTimeService spentTimeService, IGMTimerFactory timerFact, ICurrentEditingDocument currentEditingDocument, IBackOfficeWorkOrderIsDirtyService backOfficeWorkOrderIsDirtyService, IWorkReportFromWorkOrderService workReportFromWorkOrderService, ICultureAndGlobalizationService cultureAndGlobalizationService, IAssetsService assetsService, INewControlService newControlService, IMainSettings iMainSettings, ISchedulerService schedulerService) : base(checkAuthService, progressView, messDial, transService, backOfficeConfigService, navigationService, mvxLogProvider, mvxMessenger, spentTimeService, timerFact, cultureAndGlobalizationService, newControlService)
        {
            this.workOrderService = workOrderService;
            this.woSyncWantedService = woSyncWantedService;
            this.chooseActionMenuService = chooseActionMenuService;
            this.currentEditingDocument = currentEditingDocument;
            this.backOfficeWorkOrderIsDirtyService = backOfficeWorkOrderIsDirtyService;
            this.workReportFromWorkOrderService = workReportFromWorkOrderService;
            this.backOfficeParametersService = backOfficeParametersService;
            this.assetsService = assetsService;
            this.settings = iMainSettings;
            this.schedulerService = schedulerService;
            this.mvxMessenger = mvxMessenger;
            sendTickets = new List<Guid>();
            syncTickets = new List<Guid>();
        }

        public override event EventHandler ChildLoaded;

        public override bool AreChildLoaded => areChildLoaded;

        /// <summary>
        /// Enabled flag of the sync button control as configured for this order's body.
        /// </summary>
        public override bool PlayEnabled => NewControlService.GetControlInfoForBody(ControlIdentifier.SyncBtn, wOrder.RefBody).Enabled;

        /// <summary>
        /// Public view of the base class value; ExecuteSendWorkOrder passes it as the
        /// required-fields-not-ok argument when it recomputes SyncWanted.
        /// </summary>
        public bool Required => base.Required;
        public override string TitleView => wOrder?.Title ?? String.Empty;

        protected override bool CheckConnectionAuto => false;
        /// <summary>
        /// Hands the base class the order's work report, or null before the order is loaded.
        /// </summary>
        protected override IWorkOrderSpentTimeModel Model => wOrder?.WR;
        protected override bool NeedCloseOnAuthDenied => true;

        #endregion -- Properties --

        #region -- ViewModel --

        public override AppScreen GetScreen()
        {
            return this.GetScreenAttribute();
        }

        /// <summary>
        /// Subscriptions are made after base initialization and are released by UnsubscribeMessage
        /// when the view finishes.
        /// </summary>
        public override async Task Initialize()
        {
            await base.Initialize();

            SubscribeMessage();
        }

        public async Task RaiseBodyChange()
        {
            await Task.CompletedTask;
        }

        /// <summary>
        /// Finds the report tab by comparing type names while holding the Childs lock, then raises
        /// change notifications so its SyncWanted and SyncEnabled bindings refresh. Nothing happens
        /// when the report tab was not created, for example because its control is not visible for
        /// the body.
        /// </summary>
        public void UpdateSyncWanted()
        {
            WorkOrderReportViewModel workOrderReport;
            lock (Childs)
            {
                workOrderReport = Childs.FirstOrDefault(x => x.GetType().Name == typeof(WorkOrderReportViewModel).Name) as WorkOrderReportViewModel;
            }
            if (workOrderReport != null)
            {
                workOrderReport.RaisePropertyChanged(nameof(workOrderReport.SyncWanted));
                workOrderReport.RaisePropertyChanged(nameof(workOrderReport.SyncEnabled));
            }
        }

        public override bool ValidateSyncWantedValue(WOSyncWantedSituation situation, bool isRequiredFieldsNok, bool? userCheckedValue)
        {
            return woSyncWantedService.ValidateValue(situation, isRequiredFieldsNok, userCheckedValue);
        }

        /// <summary>
        /// True only when at least one job task of the report is incomplete and job task parameters
        /// exist.
        /// </summary>
        public override bool JobTasksNotCompleted => !workOrderService.AllJobTaskCompleted(wOrder.WR) && workOrderService.HasJobTaskParameters();

        /// <summary>
        /// Closure is allowed only when the back-office parameter enables it and no report has been
        /// created yet. With the parameter on and a report already created, the result is false.
        /// </summary>
        protected override bool ClosureIsAllowedForActivity()
        {
            if (backOfficeParametersService.GetWorkRequestsParameters().ClosureIsAllowedForActivity)
                return !IsReportCreated;
            return false;
        }

        public bool IsReportCreated
        {
            get
            {
                WorkOrderReportViewModel workOrderReport;
                lock (Childs)
                {
                    workOrderReport = Childs.FirstOrDefault(x => x.GetType().Name == typeof(WorkOrderReportViewModel).Name) as WorkOrderReportViewModel;
                }
                // False when there is no report tab.
                return workOrderReport?.IsReportCreated ?? false;
            }
        }

        /// <summary>
        /// The argument lists body=flag pairs separated by semicolons. With RefBody "B2",
        /// "B1=1;B2=0" gives false and "B1=0;B2=1" gives true. Keys are compared with ordinal
        /// string equality, only the flag "1" counts, and empty segments such as those from ";;"
        /// are dropped.
        /// </summary>
        protected override bool ClosureIsAllowedForBodyId(string argument)
        {
            if (string.IsNullOrEmpty(argument))
                return false;

            var args = argument.Split(new string[] { ";" }, StringSplitOptions.RemoveEmptyEntries);
            foreach (var arg in args)
            {
                var pair = arg.Split(new string[] { "=" }, StringSplitOptions.RemoveEmptyEntries);
                var sPair = new KeyValuePair<string, bool>(pair[0], pair[1] == "1");
                if (wOrder.RefBody == sPair.Key && sPair.Value)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// The argument is a semicolon-separated list of state ids. The result is true as soon as
        /// one of them is among the states GetAuthorizedStates returns for this order, and that
        /// service call is repeated for each id checked.
        /// </summary>
        protected override bool StatesContainsId(string argument)
        {
            if (string.IsNullOrEmpty(argument))
                return false;

            var args = argument.Split(new string[] { ";" }, StringSplitOptions.RemoveEmptyEntries);
            foreach (var arg in args)
            {
                if (workOrderService.GetAuthorizedStates(wOrder).Any(o => o.Id == arg))
                    return true;
            }

            return false;
        }

        public override void ViewDestroy(bool viewFinishing)
        {
            // Subscriptions survive a destroy that does not finish the view, so scheduler messages
            // can still reach this instance.
            if (viewFinishing)
                UnsubscribeMessage();
            // The shared editing document is cleared when the view finishes, so nothing else
            // keeps working on this order after the screen is gone.
            if (viewFinishing)
                currentEditingDocument.WorkOrder = null;
            base.ViewDestroy(viewFinishing);
        }

        /// <summary>
        /// The list order is the tab order. A null predicate means the tab is wanted
        /// unconditionally. Both task tabs share OperationsTab and have separate predicates, so
        /// one, both or neither may appear. The completion flag and the event are raised after the
        /// lock is released.
        /// </summary>
        protected override void CreateChilds()
        {
            lock (Childs)
            {
                var childs = new List<Tuple<Type, ControlIdentifier, Func<bool>>>
                {
                    new Tuple<Type, ControlIdentifier, Func<bool>>(typeof(WorkOrderInfoViewModel), ControlIdentifier.InfosTab, null),
                    new Tuple<Type, ControlIdentifier, Func<bool>>(typeof(WorkOrderPartsViewModel), ControlIdentifier.MaterialTab, null),
                    new Tuple<Type, ControlIdentifier, Func<bool>>(typeof(WorkOrderTechniciansViewModel), ControlIdentifier.TechnicianTab, null),
                    new Tuple<Type, ControlIdentifier, Func<bool>>(typeof(WorkOrderSimpleTasksViewModel), ControlIdentifier.OperationsTab, () => wOrder.Tasks != null && wOrder.Tasks.Count > 0),
                    new Tuple<Type, ControlIdentifier, Func<bool>>(typeof(WorkOrderTasksViewModel), ControlIdentifier.OperationsTab, () => wOrder.JobTasks != null && wOrder.JobTasks.Count > 0),
                    new Tuple<Type, ControlIdentifier, Func<bool>>(typeof(WorkOrderAssetSafetyNotesViewModel), ControlIdentifier.AssetSafetyNotesTab, ()=> backOfficeParametersService.GetAssetSafetyNotesParameters().DisplayAssetSafetyNotes && wOrder.AssetSafetyNotes != null && !string.IsNullOrWhiteSpace(wOrder.AssetSafetyNotes)) ,
                    new Tuple<Type, ControlIdentifier, Func<bool>>(typeof(WorkOrderFilesViewModel), ControlIdentifier.AttachementsTab, null),
                    new Tuple<Type, ControlIdentifier, Func<bool>>(typeof(WorkOrderRelatedFilesViewModel), ControlIdentifier.AttachedInterventionRequestsTab, ShowRelatedFiles),
                    new Tuple<Type, ControlIdentifier, Func<bool>>(typeof(WorkOrderMetersViewModel), ControlIdentifier.MeteringTab, () => wOrder.Meters != null && wOrder.Meters.Count > 0),
                    new Tuple<Type, ControlIdentifier, Func<bool>>(typeof(WorkOrderSignViewModel), ControlIdentifier.SignatureTab, null),
                    new Tuple<Type, ControlIdentifier, Func<bool>>(typeof(WorkOrderDowntimeViewModel), ControlIdentifier.DowntimeTab, null),
                    new Tuple<Type, ControlIdentifier, Func<bool>>(typeof(WorkOrderReportViewModel), ControlIdentifier.ReportTab, null),
                };


                foreach (var child in childs)
                {
                    // Predicates and the control lookup read wOrder, so LoadAsync must have
                    // completed before this runs.
                    if (child.Item3 == null || child.Item3.Invoke())
                    {
                        // A tab that passes its predicate is still left out unless its control is
                        // visible for the body. The same ControlInfo is then handed to the child
                        // as its ViewRight.
                        ControlInfo bodyViewRight = NewControlService.GetControlInfoForBody(child.Item2, wOrder.RefBody);
                        if (bodyViewRight.Visible)
                        {
                            // The IoC container builds the child with its constructor dependencies
                            // resolved. The child is then linked back to this parent.
                            var model = Mvx.IoCProvider.IoCConstruct(child.Item1) as WorkOrderChildViewModel;
                            model.ParentViewModel = this;
                            model.ViewRight = bodyViewRight;
                            Childs.Add(model);
                        }
                    }
                }
                // The first created tab starts selected.
                if (Childs.Any())
                    Childs.First().Selected = true;
            }
            areChildLoaded = true;
            // Copying the delegate to a local first keeps the null check and the call consistent
            // if a handler is removed in between.
            EventHandler onChildLoaded = ChildLoaded;
            if (onChildLoaded != null)
            {
                onChildLoaded(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Shows progress, recomputes SyncWanted, applies a pending quick action state, saves
        /// locally, then either requests a send or closes when offline. On the online path the
        /// progress view stays up until OnReceiveSyncEndMessage hides it.
        /// </summary>
        protected async Task ExecuteSendWorkOrder()
        {
            ProgressView.ShowProgressView(TranslationsService.GetLabel(Label.DownloadVerb));
            // The report's previous SyncWanted value is passed as the user's choice for the
            // sync-button situation.
            wOrder.WR.SyncWanted = ValidateSyncWantedValue(WOSyncWantedSituation.OnWOCardSyncButtonClick, Required, wOrder.WR.OldSyncWanted);
            // The closure quick action applies only when closure is not allowed for the activity,
            // the origin is BTN_WO_CLOS and a default closure state exists. The origin is reset to
            // NONE so the action is used once.
            if (!ClosureIsAllowedForActivity() && settings.QuickActionOrigin == AppQuickActionOrigin.BTN_WO_CLOS.ToString() && !string.IsNullOrEmpty(defaultClosureState))
            {
                wOrder.WR.RefState = defaultClosureState;
                wOrder.WR.WOClosure = true;
                settings.QuickActionOrigin = AppQuickActionOrigin.NONE.ToString();
            }
            else if (settings.QuickActionOrigin == AppQuickActionOrigin.BTN_WO_ACCEPT.ToString() && !string.IsNullOrEmpty(defaultAcceptedState))
            {
                wOrder.WR.RefState = defaultAcceptedState;
                settings.QuickActionOrigin = AppQuickActionOrigin.NONE.ToString();
            }
            // The save comes before the connection check, so changes are kept locally even when
            // the send cannot be requested.
            await workOrderService.SaveWorkOrderAsync(wOrder);
            if (await CheckConnection())
            {
                // The ticket is stored so that only the end message of this request is handled.
                sendTickets.Add(schedulerService.RequestSync(AsyncWork.AsyncWorkType.WorkOrderSend, null, GetType().Name));
            }
            else
            {
                ProgressView.HideAllProgressViews();
                MessageDialog.SendLightMessage(TranslationsService.GetLabel(Label.UnableToSendNoInternetConnection));
                // Offline sends end the screen after the local save.
                await NavigationService.Close(this, true);
            }
        }

        /// <summary>
        /// A cancelled action is only traced, and any other exception becomes a generic cannot-send
        /// message.
        /// </summary>
        protected override async Task ExecuteShowChooseActionMenu()
        {
            try
            {
                await chooseActionMenuService.CreateChooseActionMenu(this, ExecuteSendWorkOrder);
            }
            catch (TaskCanceledException tce)
            {
                MvxLog.Trace("Action cancelled : {0}", tce.Message);
            }
            catch (Exception)
            {
                MessageDialog.SendLightMessage(TranslationsService.GetLabel(Label.CannotSendWorkOrder));
            }
        }

        /// <summary>
        /// An empty id shows a message and then throws, so loading never starts without an id.
        /// </summary>
        protected override void InitWO(string woId)
        {
            if (string.IsNullOrEmpty(woId))
            {
                MessageDialog.SendLightMessage(TranslationsService.GetLabel(Label.CannotSendWorkOrder));
                throw new ArgumentException("WoId");
            }
            workOrderId = woId;
        }

        protected override bool IsDirty()
        {
            // False before the order is loaded.
            return (wOrder != null) && backOfficeWorkOrderIsDirtyService.IsDirty(wOrder);
        }

        /// <summary>
        /// A missing order raises an exception naming the id. A newly created report gets
        /// SyncWanted from the init situation, with required fields treated as not ok and no user
        /// value.
        /// </summary>
        protected override async Task LoadAsync()
        {
            wOrder = await workOrderService.GetBackOfficeWorkOrderWithChilds(workOrderId);
            if (wOrder == null)
                throw new NullReferenceException(string.Format(System.Globalization.CultureInfo.CurrentCulture, "the worker {0} does not exists", workOrderId));
            if (wOrder.WR == null)
            {
                wOrder.WR = workReportFromWorkOrderService.CreateWorkReport(wOrder);
                wOrder.WR.SyncWanted = ValidateSyncWantedValue(WOSyncWantedSituation.OnInitValue, true, null);
            }

            // Published before the remaining awaits, so other code sees this order while states,
            // asset components and the menu load.
            currentEditingDocument.WorkOrder = wOrder;

            defaultAcceptedState = await workOrderService.GetDefaultAcceptedState(wOrder.RefBody);
            defaultClosureState = await workOrderService.GetDefaultClosureState(wOrder.RefBody);
            if (!string.IsNullOrEmpty(wOrder.AssetId))
                await assetsService.GetRefComponentsFromAsset(wOrder.AssetId, wOrder.RefBody);
            await chooseActionMenuService.LoadAsync();
        }

        /// <summary>
        /// Chooses one action and blocks the caller with Wait until it finishes. A running timer is
        /// updated and the order saved, a dirty order is saved, and otherwise any existing report
        /// is deleted.
        /// </summary>
        protected override void SaveOrDeleteWorkOrder()
        {
            if (wOrder != null)
            {
                if (SpentTimeService.IsStarted(wOrder.WR))
                {
                    Task.Run(async () =>
                    {
                        await SpentTimeService.UpdateCurrentWorkOrderSpentTimeAsync(wOrder.WR);
                        await workOrderService.SaveWorkOrderAsync(wOrder);
                    }).Wait();
                }
                else if (backOfficeWorkOrderIsDirtyService.IsDirty(wOrder))
                {
                    Task.Run(async () => await workOrderService.SaveWorkOrderAsync(wOrder)).Wait();
                }
                else if (wOrder.WR != null)
                {
                    Task.Run(async () => await workOrderService.DeleteWorkReportAsync(wOrder)).Wait();
                }
            }
        }

        #endregion -- ViewModel --

        #region -- Private methods --

        /// <summary>
        /// When a sync request of this screen was not queued, the old ticket is dropped and a new
        /// WorkOrderSync is requested after one second.
        /// </summary>
        async Task OnReceiveNotAddedToSchedulerQueueMessage(NotAddedToSchedulerQueueMessage message)
        {
            if (syncTickets.Contains(message.Ticket))
            {
                syncTickets.Clear();
                await Task.Delay(TimeSpan.FromSeconds(1));
                syncTickets.Add(schedulerService.RequestSync(AsyncWork.AsyncWorkType.WorkOrderSync, null, GetType().Name));
            }
        }

        /// <summary>
        /// Handles the end of either a tracked send or a tracked sync; any other message is
        /// ignored.
        /// </summary>
        async Task OnReceiveSyncEndMessage(PaginatedSyncEndMessage message)
        {
            if (message.WorkType == AsyncWork.AsyncWorkType.WorkOrderSend && sendTickets.Contains(message.WorkTicket))
            {
                sendTickets.Clear();
                var sendRes = message.SendRes;
                if (sendRes == null || sendRes.IsUnknownError)
                    MessageDialog.SendLightMessage(TranslationsService.GetLabel(Label.SendWorkOrderError));
                else if (!string.IsNullOrEmpty(sendRes.MessageToDisplay))
                    MessageDialog.SendLightMessage(sendRes.MessageToDisplay);
                // Once the server accepts the order, the local report is dropped. An asset and
                // order sync is then always requested, and the screen closes now only on a network
                // error or acceptance.
                if (sendRes != null && sendRes.Accepted.Contains(wOrder.Id))
                    wOrder.WR = null;
                SyncAssetsAndWorkOrders();
                // In other cases the screen stays open, and the sync branch below reloads it.
                if (sendRes != null && (sendRes.IsNetworkError || (sendRes.Accepted.Contains(wOrder.Id))))
                {
                    ProgressView.HideAllProgressViews();
                    await NavigationService.Close(this, true);
                }
            }
            else if (message.WorkType == AsyncWork.AsyncWorkType.WorkOrderSync && syncTickets.Contains(message.WorkTicket))
            {
                syncTickets.Clear();
                wOrder = await workOrderService.GetBackOfficeWorkOrderWithChilds(workOrderId);
                currentEditingDocument.WorkOrder = wOrder;
                if (wOrder != null)
                {
                    await RaiseAllPropertiesChanged();
                    await ChildAllPropertiesChanged();
                    ProgressView.HideAllProgressViews();
                }
                else
                {
                    ProgressView.HideAllProgressViews();
                    await NavigationService.Close(this, true);
                }
            }
        }

        /// <summary>
        /// True when there are related files and at least one file type has its related control
        /// visible for the body. For example, a file of type XTREE shows the tab only if
        /// RelatedIR_RSTR is visible.
        /// </summary>
        private bool ShowRelatedFiles()
        {
            if (wOrder.RelatedFiles != null && wOrder.RelatedFiles.Count > 0)
            {
                if (NewControlService.GetControlInfoForBody(ControlIdentifier.RelatedIR_STOP, wOrder.RefBody).Visible && wOrder.RelatedFiles.Any(o => o.FileType == WorkOrderRelatedFileType.ParentIR))
                    return true;
                if (NewControlService.GetControlInfoForBody(ControlIdentifier.RelatedIR_ASTR, wOrder.RefBody).Visible && wOrder.RelatedFiles.Any(o => o.FileType == WorkOrderRelatedFileType.InterruptedWorkOrder))
                    return true;
                if (NewControlService.GetControlInfoForBody(ControlIdentifier.RelatedIR_RSTR, wOrder.RefBody).Visible && wOrder.RelatedFiles.Any(o => o.FileType == WorkOrderRelatedFileType.XTREE))
                    return true;
            }
            return false;
        }
        /// <summary>
        /// Handlers run on the main thread, so they can update progress views, dialogs and
        /// bindings. The tokens are stored so UnsubscribeMessage can release them.
        /// </summary>
        private void SubscribeMessage()
        {
            tokenNotAddedToSchedulerQueueMessage = mvxMessenger.SubscribeOnMainThread<NotAddedToSchedulerQueueMessage>(async (mess) =>
            {
                await OnReceiveNotAddedToSchedulerQueueMessage(mess);
            });
            tokenSyncEnd = mvxMessenger.SubscribeOnMainThread<PaginatedSyncEndMessage>(async (mess) =>
            {
                await OnReceiveSyncEndMessage(mess);
            });
        }

        /// <summary>
        /// Only the WorkOrderSync ticket is tracked; the asset sync result is not awaited here.
        /// </summary>
        private void SyncAssetsAndWorkOrders()
        {
            ProgressView.ShowProgressView(TranslationsService.GetLabel(Label.DownloadVerb));
            schedulerService.RequestSync(AsyncWork.AsyncWorkType.AssetSync, null, GetType().Name);
            syncTickets.Add(schedulerService.RequestSync(AsyncWork.AsyncWorkType.WorkOrderSync, null, GetType().Name));
        }

        /// <summary>
        /// Each token is unsubscribed, disposed and cleared, so a second call does nothing.
        /// </summary>
        private void UnsubscribeMessage()
        {
            if (tokenNotAddedToSchedulerQueueMessage != null)
            {
                mvxMessenger.Unsubscribe<NotAddedToSchedulerQueueMessage>(tokenNotAddedToSchedulerQueueMessage);
                tokenNotAddedToSchedulerQueueMessage.Dispose();
                tokenNotAddedToSchedulerQueueMessage = null;
            }
            if (tokenSyncEnd != null)
            {
                mvxMessenger.Unsubscribe<PaginatedSyncEndMessage>(tokenSyncEnd);
                tokenSyncEnd.Dispose();
                tokenSyncEnd = null;
            }
        }

        #endregion -- Private methods --
    }
}
