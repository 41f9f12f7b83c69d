/*
 * Backs a work-order list screen. It keeps filter toggles and the search text in settings, and it
 * handles text or QR search, opening and deleting entries, and a manual send request. Every change
 * that affects the list goes through HandleUpdateWorkOrdersAsync, which cancels the previous
 * refresh and starts a new one. UpdateWorkOrdersAsync then queries the ids on a background task
 * and hands them, on the main thread, to a lazy collection that builds each cell on demand through
 * LoadWorkOrderCell. Initialize must run so the messenger handlers are registered, and ViewDestroy
 * removes them when the view finishes. Sync start, progress and end messages drive ProgressMax and
 * ProgressValue and trigger refreshes.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using DMA.Common.Enums;
using CyveRo.Mobile.Core.Interfaces;
using CyveRo.Mobile.Core.Models;
using CyveRo.Mobile.Core.Sal.Scheduler;
using CyveRo.Mobile.Core.Sal.Scheduler.AsyncWork;
using CyveRo.Mobile.Core.ViewModels.AppWorkOrders;
using CyveRo.Mobile.Core.ViewModels.Common;
using CyveRo.Mobile.Core.ViewModels.Common.WorkOrders;
using CyveRo.Mobile.Core.ViewModels.WorkOrderAdvancedFilter;
using CyveRo.Mobile.Core.ViewModels.WorkOrders;
using MvvmCross.Commands;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using CyveRo.Mobile.Core.Helpers;

namespace CyveRo.Mobile.Core.ViewModels
{
    /// <summary>
    /// Implements the bool result contract through CloseCompletionSource, which ViewDestroy cancels
    /// if the view finishes while it is still pending.
    /// </summary>
    public class WosViewModel
        : MenuContainerViewModel, IMvxViewModelResult<bool>
    {
        private readonly IAppWorkOrderService appWorkOrderService;
        private readonly IBackOfficeParametersService backOfficeParamsService;
        private readonly ITemplateService<Body> bodyService;
        private readonly ICurrentUserService currentUserService;
        private readonly IDeviceInfo deviceInfo;
        private readonly IFlashQRCodeService flashService;
        private readonly IMvxMessenger mvxMessenger;
        private readonly ISchedulerService schedulerService;
        /// <summary>
        /// Holds the tickets returned by RequestSync for the sends this screen starts. OnSyncEnd
        /// shows send feedback only for an end message whose ticket is in this list, then clears
        /// the list.
        /// </summary>
        private readonly List<Guid> sendTickets;
        private readonly IMainSettings settings;
        private readonly IWorkOrderAdvancedFilterService workOrderAdvancedFilterService;
        private readonly IWorkOrderService workOrderService;
        /// <summary>
        /// Token of the current cancellationTokenSource, captured so the running refresh can check
        /// whether a newer refresh has replaced it.
        /// </summary>
        private CancellationToken cancellationToken;
        /// <summary>
        /// Replaced on every refresh, and on view destruction it is cancelled, disposed and set to
        /// null. An older UpdateWorkOrdersAsync that sees its token cancelled returns before
        /// publishing stale ids.
        /// </summary>
        private CancellationTokenSource cancellationTokenSource;
        /// <summary>
        /// Refreshed from the back-office date-time parameters at the start of each list update and
        /// passed to every WorkOrderCell built afterwards.
        /// </summary>
        private bool displayTime = default;
        private bool isSearching;
        private MvxSubscriptionToken tokenWorkOrderNumberChanged;
        /// <summary>
        /// Ordered ids of the displayed list. Each refresh replaces this list as a whole on the
        /// main thread. LoadWorkOrderCell looks up an id's position here to set IsLast and IsEven.
        /// </summary>
        private IList<ObjectId> workOrdersIds = new List<ObjectId>();
        private MvxAsyncCommand advancedFilterCommand;
        private MvxAsyncCommand<WorkOrderCell> deleteWorkOrderCommand;
        private IMvxAsyncCommand errorEltsCommand;
        private IMvxAsyncCommand highPrioFirstCommand;
        private IMvxAsyncCommand modifiedEltsCommand;
        private IMvxAsyncCommand myEltsCommand;
        private MvxAsyncCommand searchWithQRCodeCommand;
        private MvxCommand searchWithTextCommand;
        private MvxAsyncCommand<WorkOrderCell> showWorkOrderCommand;
        private MvxAsyncCommand syncWorkOrderCommand;
        private IMvxAsyncCommand toSyncEltsCommand;
        private IMvxAsyncCommand withFileEltsCommand;

        public WosViewModel(ICheckAuthService checkAuthService,
            IDeviceInfo deviceInfo,
            IProgressView progressView,
            IMessageDialog messDial,
            ITranslationsService transService,
            IMvxNavigationService navigationService,
            IMvxLogProvider mvxLogProvider,
            IBackOfficeConfigService backOfficeConfigService,
            IWorkOrderService workOrderService,
            IAppWorkOrderService appWorkOrderService,
            IMainSettings settings,
            IFlashQRCodeService flashService,
            ICurrentUserService currentuserservice,
            IBackOfficeParametersService backOfficeParamsService,
            IMvxMessenger messenger,
            IWorkOrderAdvancedFilterService workOrderAdvancedFilterService,
            ICultureAndGlobalizationService cultureAndGlobalizationService,
            INewControlService newControlService,
            ITemplateService<Body> bodyService,
            ISchedulerService schedulerService)
            : base(checkAuthService, progressView, messDial, transService,
                backOfficeConfigService, navigationService, mvxLogProvider,
                cultureAndGlobalizationService, newControlService)
        {
            this.deviceInfo = deviceInfo;
            this.workOrderService = workOrderService;
            this.appWorkOrderService = appWorkOrderService;
            this.settings = settings;
            this.flashService = flashService;

            this.currentUserService = currentuserservice;

            this.mvxMessenger = messenger;

            this.workOrderAdvancedFilterService = workOrderAdvancedFilterService;
            this.backOfficeParamsService = backOfficeParamsService;

            // The collection starts with the same empty list instance and calls LoadWorkOrderCell
            // whenever it needs a cell. Later refreshes assign a new list through ObjectIds.
            WorkOrders = new LazyLoadCellCollection<WorkOrderCell>(LoadWorkOrderCell, workOrdersIds);

            this.bodyService = bodyService;

            this.schedulerService = schedulerService;
            sendTickets = new List<Guid>();
        }

        /// <summary>
        /// The base runs first, then the subscriptions are made before the first load, so sync
        /// messages sent during loading are handled. Search mode turns on when a text filter
        /// persisted in settings is non-empty, so the restored filter is visible.
        /// </summary>
        public override async Task Initialize()
        {
            await base.Initialize();
            SubscribeMessage();
            await LoadWorkOrdersAsync();

            if (!string.IsNullOrEmpty(WosTextFilter))
                IsSearching = true;
        }

        /// <summary>
        /// Messages are unsubscribed only when the view is finishing, but any pending refresh is
        /// cancelled on every destroy.
        /// </summary>
        public override void ViewDestroy(bool viewFinishing)
        {
            if (viewFinishing)
                UnsubscribeMessages();

            if (cancellationTokenSource != null)
            {
                cancellationTokenSource.Cancel();
                cancellationTokenSource.Dispose();
                cancellationTokenSource = null;
            }
            // Cancels the awaited close result only if nothing has completed or faulted it yet.
            // TrySetCanceled also leaves an already cancelled task unchanged.
            if (viewFinishing && CloseCompletionSource != null && !CloseCompletionSource.Task.IsCompleted && !CloseCompletionSource.Task.IsFaulted)
                CloseCompletionSource?.TrySetCanceled();
            base.ViewDestroy(viewFinishing);
        }

        #region public bools properties

        /// <summary>
        /// Has no change notification of its own. UpdateWorkOrdersAsync raises it after each
        /// refresh, for example after returning from the advanced filter screen.
        /// </summary>
        public bool AdvancedFilterEnabled => workOrderAdvancedFilterService.AnyAdvancedFilterEnabled;

        /// <summary>
        /// In-error, modified and to-sync are mutually exclusive. Turning one on switches the
        /// others off through their own setters. Example: with ElementsToBeSync true, setting this
        /// to true calls the ElementsToBeSync setter with false. Because of the value guard, that
        /// false does not cascade any further.
        /// </summary>
        public bool ElementsInError
        {
            get => settings.WOsSearchFilterONErrorItems;
            set
            {
                settings.WOsSearchFilterONErrorItems = value;
                RaisePropertyChanged(() => ElementsInError);
                if (ElementsToBeSync && value) ElementsToBeSync = false;
                if (ElementsModified && value) ElementsModified = false;
            }
        }

        public bool ElementsModified
        {
            get => settings.WOsSearchFilterONModifiedItems;
            set
            {
                settings.WOsSearchFilterONModifiedItems = value;
                RaisePropertyChanged(() => ElementsModified);
                if (ElementsToBeSync && value) ElementsToBeSync = false;
                if (ElementsInError && value) ElementsInError = false;
            }
        }

        /// <summary>
        /// When the current user is limited to their own work orders, the getter always returns
        /// true and the setter ignores writes. Without a current user, the plain persisted setting
        /// is used.
        /// </summary>
        public bool ElementsOfMine
        {
            get => currentUserService.CurrentUser != null
                ? currentUserService.CurrentUser.OnlyItsWorkOrder || settings.WOsSearchFilterONCurrentUser
                : settings.WOsSearchFilterONCurrentUser;
            set
            {
                if (currentUserService.CurrentUser != null)
                {
                    if (!currentUserService.CurrentUser.OnlyItsWorkOrder)
                    {
                        settings.WOsSearchFilterONCurrentUser = value;
                        RaisePropertyChanged(() => ElementsOfMine);
                    }
                }
                else
                {
                    settings.WOsSearchFilterONCurrentUser = value;
                    RaisePropertyChanged(() => ElementsOfMine);
                }
            }
        }

        /// <summary>
        /// Same exclusivity as ElementsInError: turning this on clears ElementsModified and
        /// ElementsInError.
        /// </summary>
        public bool ElementsToBeSync
        {
            get => settings.WOsSearchFilterONToSyncItems;
            set
            {
                settings.WOsSearchFilterONToSyncItems = value;
                RaisePropertyChanged(() => ElementsToBeSync);
                if (ElementsModified && value) ElementsModified = false;
                if (ElementsInError && value) ElementsInError = false;
            }
        }

        /// <summary>
        /// Independent of the three exclusive filters. It can be combined with any of them.
        /// </summary>
        public bool ElementsWithFile
        {
            get => settings.WOsSearchFilterONWithFilesItems;
            set
            {
                settings.WOsSearchFilterONWithFilesItems = value;
                RaisePropertyChanged(() => ElementsWithFile);
            }
        }

        public bool HighPriorityFirst
        {
            get => settings.WOsSearchFilterHighPriorityFirst;
            set
            {
                settings.WOsSearchFilterHighPriorityFirst = value;
                RaisePropertyChanged(() => HighPriorityFirst);
            }
        }

        /// <summary>
        /// Turning search mode off clears WosTextFilter, which refreshes the list. Setting the
        /// filter to empty does not turn search mode back on, so the two setters do not loop.
        /// </summary>
        public bool IsSearching
        {
            get => isSearching;
            private set
            {
                isSearching = value;
                RaisePropertyChanged(() => IsSearching);
                if (!IsSearching) WosTextFilter = string.Empty;
            }
        }

        /// <summary>
        /// Hides the QR search entry point when IsZebraDevice reports true.
        /// </summary>
        public bool IsSearchWithQRCodeVisible => !deviceInfo.IsZebraDevice();

        #endregion

        #region nums

        /// <summary>
        /// Empty when nothing is pending, so no count is displayed. For example, 3 pending work
        /// orders give "3" in the current culture. Each read queries the service again.
        /// </summary>
        public string NBWosToSyncStr
        {
            get
            {
                var nb = NBWosToSync;
                return nb > 0 ? nb.ToString(CultureInfo.CurrentCulture) : string.Empty;
            }
        }

        /// <summary>
        /// Highlights the sync action until the first work-order sync is done, and afterwards
        /// whenever at least one work order waits to be sent.
        /// </summary>
        public bool SyncColored => !settings.FirstWorkOrderSyncDone || NBWosToSync > 0;

        #endregion

        #region other strings / lists

        public string UserCode => currentUserService.UserCode;

        public LazyLoadCellCollection<WorkOrderCell> WorkOrders { get; private set; }

        /// <summary>
        /// Persisted in settings, so the filter survives leaving the screen. The setter starts a
        /// background refresh without awaiting it, and it enters search mode when the new text is
        /// non-empty.
        /// </summary>
        public string WosTextFilter
        {
            get => settings.WOsSearchFilterText;
            set
            {
                settings.WOsSearchFilterText = value;
                RaisePropertyChanged(() => WosTextFilter);
                UpdateWorkOrders();
                if (!string.IsNullOrEmpty(WosTextFilter) && !IsSearching)
                    IsSearching = true;
            }
        }

        /// <summary>
        /// Not cached: every access calls GetWorkOrderToSyncCount.
        /// </summary>
        private int NBWosToSync => workOrderService.GetWorkOrderToSyncCount();

        #endregion

        #region property

        public string TitleView => TranslationsService.GetLabel(Label.WO_LIST_TITLE);

        #endregion

        #region commands

        /// <summary>
        /// Each command is created on first access and cached in its field, so bindings always
        /// receive the same instance.
        /// </summary>
        public IMvxAsyncCommand AdvancedFilterCommand
        {
            get
            {
                advancedFilterCommand = advancedFilterCommand ?? new MvxAsyncCommand(ExecuteShowAdvancedFilter);
                return advancedFilterCommand;
            }
        }

        public IMvxAsyncCommand ErrorEltsCommand
        {
            get
            {
                // The filter toggle commands all flip their persisted setting first and then await
                // a full refresh, so the query reads the new value.
                errorEltsCommand = errorEltsCommand ?? new MvxAsyncCommand(async () => {
                    ElementsInError = !ElementsInError;
                    await HandleUpdateWorkOrdersAsync();
                });
                return errorEltsCommand;
            }
        }

        public IMvxAsyncCommand HighPrioFirstCommand
        {
            get
            {
                highPrioFirstCommand = highPrioFirstCommand ?? new MvxAsyncCommand(async () => {
                    HighPriorityFirst = !HighPriorityFirst;
                    await HandleUpdateWorkOrdersAsync();
                });
                return highPrioFirstCommand;
            }
        }

        public IMvxAsyncCommand ModifiedEltsCommand
        {
            get
            {
                modifiedEltsCommand = modifiedEltsCommand ?? new MvxAsyncCommand(async () => {
                    ElementsModified = !ElementsModified;
                    await HandleUpdateWorkOrdersAsync();
                });
                return modifiedEltsCommand;
            }
        }

        public IMvxAsyncCommand MyEltsCommand
        {
            get
            {
                // The can-execute condition mirrors ElementsOfMine: the toggle is disabled exactly
                // when the setter would ignore writes.
                myEltsCommand = myEltsCommand ?? new MvxAsyncCommand(async () => {
                    ElementsOfMine = !ElementsOfMine;
                    await HandleUpdateWorkOrdersAsync();
                },
                    () => currentUserService.CurrentUser == null
                        || !currentUserService.CurrentUser.OnlyItsWorkOrder);
                return myEltsCommand;
            }
        }

        public IMvxAsyncCommand SearchWithQRCodeCommand
        {
            get
            {
                searchWithQRCodeCommand = searchWithQRCodeCommand ?? new MvxAsyncCommand(ExecuteSearchWithQRCode);
                return searchWithQRCodeCommand;
            }
        }

        public IMvxCommand SearchWithTextCommand
        {
            get
            {
                // Toggles search mode. Closing the search also clears the text filter through the
                // IsSearching setter.
                searchWithTextCommand = searchWithTextCommand ?? new MvxCommand(() => IsSearching = !IsSearching);
                return searchWithTextCommand;
            }
        }

        public IMvxAsyncCommand<WorkOrderCell> ShowWorkOrderCommand
        {
            get
            {
                showWorkOrderCommand = showWorkOrderCommand ?? new MvxAsyncCommand<WorkOrderCell>(ExecuteShowWorkOrder);
                return showWorkOrderCommand;
            }
        }

        public IMvxAsyncCommand SyncWorkOrderCommand
        {
            get
            {
                syncWorkOrderCommand = syncWorkOrderCommand ?? new MvxAsyncCommand(ExecuteSyncWorkOrdersCommand);
                return syncWorkOrderCommand;
            }
        }

        public IMvxAsyncCommand ToSyncEltsCommand
        {
            get
            {
                toSyncEltsCommand = toSyncEltsCommand ?? new MvxAsyncCommand(async () => {
                    ElementsToBeSync = !ElementsToBeSync;
                    await HandleUpdateWorkOrdersAsync();
                });
                return toSyncEltsCommand;
            }
        }

        public IMvxAsyncCommand WithFileEltsCommand
        {
            get
            {
                withFileEltsCommand = withFileEltsCommand ?? new MvxAsyncCommand(async () => {
                    ElementsWithFile = !ElementsWithFile;
                    await HandleUpdateWorkOrdersAsync();
                });
                return withFileEltsCommand;
            }
        }

        #endregion

        #region private commands

        /// <summary>
        /// Private because it is not bound from the screen. LoadWorkOrderCell attaches it to every
        /// cell as its DeleteCommand.
        /// </summary>
        private ICommand DeleteWorkOrderCommand
        {
            get
            {
                deleteWorkOrderCommand = deleteWorkOrderCommand ?? new MvxAsyncCommand<WorkOrderCell>(ExecuteDeleteWorkOrderCommand);
                return deleteWorkOrderCommand;
            }
        }

        #endregion

        #region private methods

        /// <summary>
        /// Returns at once if another busy operation is running. The finally block resets IsBusy
        /// even if the refresh throws.
        /// </summary>
        protected async Task LoadWorkOrdersAsync()
        {
            if (IsBusy)
                return;
            try
            {
                IsBusy = true;
                await HandleUpdateWorkOrdersAsync();
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// Deletes a locally created work order after confirmation. SetNewTcsBool must run before
        /// Ask so the two button callbacks resolve this prompt's completion source. IsBusy stays
        /// true while the dialog is open, so ExecuteDeleteWorkOrderCommand ignores repeated taps.
        /// The list is refreshed whether or not the user confirmed.
        /// </summary>
        private async Task DeleteAppWorkOrder(string workOrderId)
        {
            try
            {
                IsBusy = true;
                MessageDialog.SetNewTcsBool();
                MessageDialog.Ask(
                    TranslationsService.GetLabel(Label.WARNING_MESSAGE),
                    TranslationsService.GetLabel(Label.COMPANY_CODE_LABEL),
                    string.Empty,
                    TranslationsService.GetLabel(Label.DELETE_DRAFT_TEXT),
                    () => MessageDialog.TcsBool.TrySetResult(true),
                    () => MessageDialog.TcsBool.TrySetResult(false));
                var delete = await MessageDialog.GetTcsBoolResult();
                if (delete) await appWorkOrderService.DeleteWorkOrder(workOrderId);
                await HandleUpdateWorkOrdersAsync();
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// Same confirmation flow as DeleteAppWorkOrder, with its own prompt text. Here
        /// DeleteWorkReportAsync removes the back-office work order.
        /// </summary>
        private async Task DeleteWorkOrder(string workOrderId)
        {
            try
            {
                IsBusy = true;
                MessageDialog.SetNewTcsBool();
                MessageDialog.Ask(
                    TranslationsService.GetLabel(Label.WARNING_MESSAGE),
                    TranslationsService.GetLabel(Label.COMPANY_CODE_LABEL),
                    string.Empty,
                    TranslationsService.GetLabel(Label.DELETE_ELEMENT_TEXT),
                    () => MessageDialog.TcsBool.TrySetResult(true),
                    () => MessageDialog.TcsBool.TrySetResult(false));
                var delete = await MessageDialog.GetTcsBoolResult();
                if (delete) await workOrderService.DeleteWorkReportAsync(workOrderId);
                await HandleUpdateWorkOrdersAsync();
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// Ignores the request while busy. Otherwise the cell's IsAppWorkOrder flag selects which
        /// service deletes it by id.
        /// </summary>
        private async Task ExecuteDeleteWorkOrderCommand(WorkOrderCell cell)
        {
            if (IsBusy)
                return;
            if (cell.IsAppWorkOrder)
            {
                await DeleteAppWorkOrder(cell.Id);
            }
            else
            {
                await DeleteWorkOrder(cell.Id);
            }

        }

        /// <summary>
        /// A null or empty scan result becomes an empty filter. Through the WosTextFilter setter,
        /// that clears the search text and refreshes the list.
        /// </summary>
        private async Task ExecuteSearchWithQRCode()
        {
            var ret = await flashService.GetQRCodeAsync();
            WosTextFilter = !string.IsNullOrEmpty(ret) ? ret : string.Empty;
        }

        /// <summary>
        /// Awaits the filter screen's result. It refreshes in finally even if navigation fails, so
        /// changed filters and AdvancedFilterEnabled are reflected either way.
        /// </summary>
        private async Task ExecuteShowAdvancedFilter()
        {
            try
            {
                await NavigationService.Navigate<WorkOrderAdvancedFilterViewModel, bool>();
            }
            finally
            {
                await HandleUpdateWorkOrdersAsync();
            }
        }

        /// <summary>
        /// Back-office work orders always open WorkOrderViewModel. App work orders open only when
        /// the user has at least the Creation right on the cell's body. Otherwise the body is
        /// loaded so its name can appear in the missing-right message. The list is refreshed after
        /// returning.
        /// </summary>
        private async Task ExecuteShowWorkOrder(WorkOrderCell cell)
        {
            try
            {
                if (!cell.IsAppWorkOrder) await NavigationService.Navigate<WorkOrderViewModel, WorkOrderViewModelParameters, bool>(
                    new WorkOrderViewModelParameters
                    {
                        WorkOrderId = cell.Id
                    });
                else
                {
                    if (NewControlService.IsBodyRightDocumentEqualOrMore(RightDocumentCode.Wo,
                        cell.BodyId, RightDocumentTypes.Creation))
                        await NavigationService.Navigate<AppWorkOrderViewModel, WorkOrderViewModelParameters, bool>(
                            new WorkOrderViewModelParameters
                            {
                                WorkOrderId = cell.Id
                            });
                    else
                    {
                        var body = await bodyService.GetItemByIdAsync(cell.BodyId);
                        MessageDialog.SendLightMessage(string.Format(
                            CultureInfo.CurrentCulture, TranslationsService.GetLabel(Label.RIGHT_DOCUMENT_NOT_FOUND_BACKOFFICE), body.Name));
                    }
                }
            }
            finally
            {
                await HandleUpdateWorkOrdersAsync();
            }
        }

        /// <summary>
        /// The progress view is shown before the connection check. When connected, the send is
        /// queued and its ticket stored, and the progress view stays up until OnSyncEnd receives
        /// that ticket. When offline, the message depends on whether anything is waiting to be
        /// sent, and the progress view is hidden at once.
        /// </summary>
        private async Task ExecuteSyncWorkOrdersCommand(CancellationToken cancellationToken)
        {
            ProgressView.ShowProgressView(TranslationsService.GetLabel(Label.WOS_REQUEST_PRIORITY_SYNC));

            var isConnected = await CheckConnection();
            if (isConnected)
            {
                sendTickets.Add(schedulerService.RequestSync(
                    AsyncWorkType.WorkOrderSend, null, GetType().Name));
            }
            else
            {
                MessageDialog.SendLightMessage(TranslationsService.GetLabel(NBWosToSync > 0 ? Label.CONNECTION_ERROR_DATA_NOT_SEND : Label.ANALYSIS_PAGE_NOT_CONNECTED));
                ProgressView.HideAllProgressViews();
            }
        }

        /// <summary>
        /// The single entry point for refreshes. Example: two filter toggles in quick succession
        /// each call this. The second call cancels the first call's token, so the first query, if
        /// still running, returns before publishing its ids.
        /// </summary>
        private async Task HandleUpdateWorkOrdersAsync()
        {
            if (cancellationTokenSource != null)
            {
                cancellationTokenSource.Cancel();
                cancellationTokenSource.Dispose();
            }
            cancellationTokenSource = new CancellationTokenSource();
            cancellationToken = cancellationTokenSource.Token;

            await UpdateWorkOrdersAsync(cancellationToken);
        }

        /// <summary>
        /// Called by the lazy collection for each id it needs. It returns null when the id is no
        /// longer in the current list, which can happen after a refresh replaced it. An ObjectType
        /// equal to the WorkOrder type name selects the back-office line, and any other value
        /// selects the app line.
        /// </summary>
        private WorkOrderCell LoadWorkOrderCell(ObjectId oId)
        {
            var idx = workOrdersIds.IndexOf(oId);
            if (idx < 0) return null;

            var line = oId.ObjectType == typeof(WorkOrder).Name
                ? workOrderService.GetBackOfficeWorkOrderLine(oId.Id)
                : workOrderService.GetAppWorkOrderLine(oId.Id);

            // if this happen, a mistake has been made, but better to be safer and don't give a crash
            if (line == null) return null;

            // Copies the id's type tag onto the line, so the cell receives the same tag that
            // selected the lookup.
            line.ObjectType = oId.ObjectType;

            // Position flags come from the id's index. With 4 ids, index 3 gives IsLast true and
            // IsEven false, and index 0 gives IsEven true. Custom cell visibility is read from the
            // works parameters for each cell built.
            return new WorkOrderCell(CultureAndGlobalizationService, line, displayTime)
            {
                DeleteCommand = DeleteWorkOrderCommand,
                IsLast = idx == workOrdersIds.Count - 1,
                IsEven = idx % 2 == 0,
                CustomCellVisibility = backOfficeParamsService.GetWorksParameters().DisplayCodeCustomCell
            };
        }

        /// <summary>
        /// Asset sync ends only reset the progress. Work-order sync ends also refresh the list. A
        /// send end resets and refreshes too, but it runs the follow-up only when its ticket
        /// belongs to this screen. Sends started elsewhere get no message and no chained sync.
        /// </summary>
        private void OnSyncEnd(PaginatedSyncEndMessage mess)
        {
            if (mess.WorkType == AsyncWorkType.AssetSync)
            {
                SetProgressEnd();
            }
            else if (mess.WorkType == AsyncWorkType.WorkOrderSync)
            {
                SetProgressEnd();
                UpdateWorkOrders();
            }
            else if (mess.WorkType == AsyncWorkType.WorkOrderSend)
            {
                SetProgressEnd();
                UpdateWorkOrders();

                // A matching send clears every stored ticket, hides the progress view and reports
                // the outcome. It then queues an asset sync followed by a work-order sync.
                if (mess.WorkTicket != Guid.Empty && sendTickets.Contains(mess.WorkTicket))
                {
                    sendTickets.Clear();
                    ProgressView.HideAllProgressViews();
                    // A missing send result or an unknown error shows the generic error. Otherwise
                    // a message appears only when the result carries non-empty text.
                    if (mess.SendRes == null || mess.SendRes.IsUnknownError)
                        MessageDialog.SendLightMessage(TranslationsService.GetLabel(Label.ERROR_UNKNWON));
                    else if (!string.IsNullOrEmpty(mess.SendRes.MessageToDisplay))
                        MessageDialog.SendLightMessage(mess.SendRes.MessageToDisplay);

                    schedulerService.RequestSync(AsyncWorkType.AssetSync, null, GetType().Name);
                    schedulerService.RequestSync(AsyncWorkType.WorkOrderSync, null, GetType().Name);
                }
            }
        }

        /// <summary>
        /// During a work-order sync the list is refreshed after each progress message, so new
        /// entries appear while syncing. Progress for other work types is ignored.
        /// </summary>
        private void OnSyncProgress(PaginatedSyncProgressMessage mess)
        {

            if (mess.WorkType == AsyncWorkType.AssetSync)
            {
                UpdateProgress(mess);
            }
            else if (mess.WorkType == AsyncWorkType.WorkOrderSync)
            {
                UpdateProgress(mess);
                UpdateWorkOrders();
            }
        }

        /// <summary>
        /// Paged syncs start at zero, with the announced maximum or 0 when the total is unknown. A
        /// send has no pages, so it is shown as half done, 1 of 2.
        /// </summary>
        private void OnSyncStart(PaginatedSyncStartMessage mess)
        {
            if (mess.WorkType == AsyncWorkType.AssetSync || mess.WorkType == AsyncWorkType.WorkOrderSync)
            {
                if (mess.Max.HasValue) ProgressMax = mess.Max.Value; else ProgressMax = 0;
                ProgressValue = 0;
            }
            else if (mess.WorkType == AsyncWorkType.WorkOrderSend)
            {
                ProgressMax = 2;
                ProgressValue = 1;
            }
        }

        private void OnWorkOrderNumberChanged(WorkOrderNumberChanged mess)
        {
            UpdateWorkOrders();
        }

        /// <summary>
        /// Sets a completed 1-of-1 state before resetting both values to zero, in that order.
        /// </summary>
        private void SetProgressEnd()
        {
            ProgressMax = 1;
            ProgressValue = 1;
            ProgressMax = 0;
            ProgressValue = 0;
        }

        /// <summary>
        /// Handlers are delivered on the main thread. The returned tokens are kept in fields
        /// because UnsubscribeMessages needs them to end each subscription.
        /// </summary>
        private void SubscribeMessage()
        {
            tokenWorkOrderNumberChanged =
                    mvxMessenger.SubscribeOnMainThread<WorkOrderNumberChanged>(OnWorkOrderNumberChanged);

            tokenSyncStart = mvxMessenger.SubscribeOnMainThread<PaginatedSyncStartMessage>(OnSyncStart);
            tokenSyncProgress = mvxMessenger.SubscribeOnMainThread<PaginatedSyncProgressMessage>(OnSyncProgress);
            tokenSyncEnd = mvxMessenger.SubscribeOnMainThread<PaginatedSyncEndMessage>(OnSyncEnd);
        }

        /// <summary>
        /// Each token is null-checked and cleared after disposal, so repeated calls do nothing. The
        /// three sync tokens are also explicitly unsubscribed from the messenger before disposal.
        /// </summary>
        private void UnsubscribeMessages()
        {
            if (tokenWorkOrderNumberChanged != null)
            {
                tokenWorkOrderNumberChanged.Dispose();
                tokenWorkOrderNumberChanged = null;
            }
            if (tokenSyncProgress != null)
            {
                mvxMessenger.Unsubscribe<PaginatedSyncProgressMessage>(tokenSyncProgress);
                tokenSyncProgress.Dispose();
                tokenSyncProgress = null;
            }
            if (tokenSyncStart != null)
            {
                mvxMessenger.Unsubscribe<PaginatedSyncStartMessage>(tokenSyncStart);
                tokenSyncStart.Dispose();
                tokenSyncStart = null;
            }
            if (tokenSyncEnd != null)
            {
                mvxMessenger.Unsubscribe<PaginatedSyncEndMessage>(tokenSyncEnd);
                tokenSyncEnd.Dispose();
                tokenSyncEnd = null;
            }
        }

        /// <summary>
        /// Overwrites only the values the message carries. A message without Max keeps the previous
        /// maximum.
        /// </summary>
        private void UpdateProgress(PaginatedSyncProgressMessage mess)
        {
            if (mess.Max.HasValue) ProgressMax = mess.Max.Value;
            if (mess.Count.HasValue) ProgressValue = mess.Count.Value;
        }

        /// <summary>
        /// Lets synchronous callers such as setters and messenger handlers start a refresh. The
        /// task is not awaited, so the caller continues before the list changes.
        /// </summary>
        private void UpdateWorkOrders()
        {
            Task.Run(async () => await HandleUpdateWorkOrdersAsync());
        }

        /// <summary>
        /// Reads displayTime first, falling back to false when no date-time parameters exist. It
        /// checks for cancellation before and after the id query. The query runs off the main
        /// thread with every current filter and the inverse of HighPriorityFirst as its last
        /// argument. A TaskCanceledException is swallowed, so a superseded refresh ends quietly.
        /// </summary>
        private async Task UpdateWorkOrdersAsync(CancellationToken cancellationToken)
        {

            try
            {
                displayTime = backOfficeParamsService.GetDateTimeParameters()?.DisplayTime ?? false;
                if (cancellationToken.IsCancellationRequested)
                    return;

                await Task.Run(async () =>
                {
                    var ids = workOrderService.GetAllWorkOrdersId(ElementsOfMine, ElementsModified, ElementsInError, ElementsToBeSync, ElementsWithFile, WosTextFilter, settings.UserId, !HighPriorityFirst);
                    if (cancellationToken.IsCancellationRequested)
                        return;
                    // Publishing happens on the main thread because the ids feed a bound
                    // collection. The derived badge, color and filter flags are raised here since
                    // nothing else notifies them after a refresh.
                    await GetAsyncDispatcher().ExecuteOnMainThreadAsync(() =>
                    {
                        workOrdersIds = ids;
                        WorkOrders.ObjectIds = workOrdersIds;
                        RaisePropertyChanged(() => NBWosToSyncStr);
                        RaisePropertyChanged(() => SyncColored);
                        RaisePropertyChanged(() => AdvancedFilterEnabled);
                    });
                });

            }
            catch (TaskCanceledException)
            {
            }
        }

        #endregion

        #region IDisposable Support

        /// <summary>
        /// Awaitable close result. When it is still pending as the view finishes, ViewDestroy
        /// cancels it instead of leaving it unresolved.
        /// </summary>
        public TaskCompletionSource<object> CloseCompletionSource { get; set; }

        /// <summary>
        /// Follows the standard dispose pattern, calling Dispose(true) and then suppressing
        /// finalization.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
            }
        }

        #endregion IDisposable Support
    }
}
