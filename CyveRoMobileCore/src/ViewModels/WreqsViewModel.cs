/*
 * Shows the list of work requests and lets the user filter, search, sync, delete, open them and
 * turn them into work orders. The filter flags and search text are stored in IMainSettings, and
 * every setter triggers UpdateWorkRequests. That method asks IWReqSyncService for matching ids and
 * hands them to a LazyLoadCellCollection, which builds each row on demand through
 * LoadWorkRequestCell. Scheduler messages (sync start, progress and end, and count changes) drive
 * the progress values and more refreshes. Initialize subscribes to these messages and ViewDestroy
 * unsubscribes when the view finishes.
 */
using DMA.Common.Enums;
using CyveRo.Mobile.Core.Interfaces;
using CyveRo.Mobile.Core.Models;
using CyveRo.Mobile.Core.Sal.Scheduler;
using CyveRo.Mobile.Core.Sal.Scheduler.AsyncWork;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Globalization;
using System.Windows.Input;
using CyveRo.Mobile.Core.Helpers;
using CyveRo.Mobile.Core.ViewModels.Common;
using CyveRo.Mobile.Core.ViewModels.WorkRequests;
using CyveRo.Mobile.Core.ViewModels.CustomFields;
using MvvmCross.Commands;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using DMA.Common.Models;

namespace CyveRo.Mobile.Core.ViewModels
{
    public class WreqsViewModel : MenuContainerViewModel, IDisposable, IMvxViewModelResult<bool>
    {
        #region Fields

        private readonly IBackOfficeParametersService backOfficeParametersService;
        private readonly ICurrentUserService currentUserService;
        private readonly ICustomFieldService customFieldService;
        private readonly IDeviceInfo deviceInfo;
        private readonly IFlashQRCodeService flashService;
        private readonly IMvxMessenger messengerService;
        private readonly ISchedulerService schedulerService;
        /// <summary>
        /// Tickets returned by scheduler send requests started from this screen.
        /// OnWorkRequestSyncEnd uses them to report only the results of sends this view asked for.
        /// </summary>
        private readonly List<Guid> sendTickets;
        private readonly IMainSettings settings;
        private readonly IWReqSyncService wreqSyncService;
        private bool isSearching = false;
        private MvxSubscriptionToken tokenNbWreqChange;
        /// <summary>
        /// Command fields are created on first read of their public property and reused afterwards,
        /// so bindings always get the same instance.
        /// </summary>
        private MvxAsyncCommand<WorkRequestCell> deleteWorkRequestCommand;
        private readonly ITemplateService<Body> bodyService;
        private MvxCommand errorEltsCommand;
        private MvxCommand myElementsCommand;
        private MvxAsyncCommand searchWithQRCodeCommand;
        private MvxCommand searchWithTextCommand;
        private MvxAsyncCommand<WorkRequestCell> showWorkRequestCommand;
        private MvxAsyncCommand syncWorkRequestCommand;
        private MvxCommand toSyncEltsCommand;
        private MvxCommand withFileEltsCommand;
        private MvxAsyncCommand<WorkRequestCell> workRequestToWorkOrderCommand;

        #endregion Fields

        #region Constructors

        public WreqsViewModel(ICheckAuthService checkAuthService,
                                IDeviceInfo deviceInfo,
                                IProgressView progressView,
                                IMessageDialog messDial,
                                ITranslationsService transService,
                                IBackOfficeConfigService backOfficeConfigService,
                                IMvxNavigationService navigationService,
                                IMvxLogProvider mvxLogProvider,
                                IWReqSyncService wreqSyncService,
                                IMainSettings settings,
                                IFlashQRCodeService flashService,

                                ICurrentUserService currentuserservice,
                                IMvxMessenger messengerService,
                                ICultureAndGlobalizationService cultureAndGlobalizationService,
                                IBackOfficeParametersService backOfficeParametersService,
                                ICustomFieldService customFieldService,
                                INewControlService newControlService,
                                ITemplateService<Body> bodyService,
                                ISchedulerService schedulerService)
            : base(checkAuthService,
                    progressView,
                    messDial,
                    transService,
                    backOfficeConfigService,
                    navigationService,
                    mvxLogProvider,
                    cultureAndGlobalizationService,
                    newControlService)
        {
            this.deviceInfo = deviceInfo;
            this.wreqSyncService = wreqSyncService;
            this.settings = settings;
            this.flashService = flashService;

            this.currentUserService = currentuserservice;
            this.messengerService = messengerService;
            this.backOfficeParametersService = backOfficeParametersService;
            this.customFieldService = customFieldService;
            this.bodyService = bodyService;
            this.schedulerService = schedulerService;

            this.sendTickets = new List<Guid>();

            // The list starts with no ids and LoadWorkRequestCell as the row factory. Rows appear
            // once UpdateWorkRequestsAsync assigns ObjectIds.
            WorkRequests = new LazyLoadCellCollection<WorkRequestCell>(LoadWorkRequestCell, new List<ObjectId>());
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// Cancelled by ViewDestroy when the view finishes before anything else completed it.
        /// </summary>
        public TaskCompletionSource<object> CloseCompletionSource { get; set; }

        protected override bool CheckConnectionAuto { get => true; }

        #endregion Properties

        #region MVVM Override

        public override async Task Initialize()
        {
            await base.Initialize();
            // Subscribing before the first load means a count change or sync message published
            // during that load still triggers a refresh.
            SubscribeMessages();
            await UpdateWorkRequestsAsync();
            // The search text is kept in settings, so a filter left from an earlier visit reopens
            // the search bar.
            if (!string.IsNullOrEmpty(WreqsTextFilter))
                IsSearching = true;
        }

        public override void ViewDestroy(bool viewFinishing)
        {
            // Unsubscribing first stops handlers from touching a view that is going away for good.
            if (viewFinishing)
                UnsubscribeMessages();

            // The cancel is attempted only when the view is really closing and the task is still
            // pending.
            if (viewFinishing && this.CloseCompletionSource != null && !this.CloseCompletionSource.Task.IsCompleted && !this.CloseCompletionSource.Task.IsFaulted)
                this.CloseCompletionSource?.TrySetCanceled();

            base.ViewDestroy(viewFinishing);
        }

        #endregion MVVM Override

        #region Binding properties

        public bool ElementsInError
        {
            get
            {
                return settings.WReqsSearchFilterONErrorItems;
            }

            set
            {
                settings.WReqsSearchFilterONErrorItems = value;
                // Setting this flag to true clears ElementsToBeSync. The nested setter sees value
                // false, so it does not bounce back here. In that case the list is refreshed
                // twice, once by each setter.
                RaisePropertyChanged(() => ElementsInError);
                // If ElementsInError is true ElementsToBeSync must be false
                if (ElementsToBeSync & value)
                    ElementsToBeSync = false;

                UpdateWorkRequests();
            }
        }

        public bool ElementsOfMine
        {
            get
            {
                // Getters read straight from settings, so the filters persist between visits to
                // the screen.
                return settings.WReqsSearchFilterONCurrentUser;
            }

            set
            {
                settings.WReqsSearchFilterONCurrentUser = value;
                RaisePropertyChanged(() => ElementsOfMine);
                UpdateWorkRequests();
            }
        }

        public bool ElementsToBeSync
        {
            get
            {
                return settings.WReqsSearchFilterONToSyncItems;
            }

            set
            {
                settings.WReqsSearchFilterONToSyncItems = value;
                // Mirror of ElementsInError: the two flags are never both true after either setter
                // runs. For example, with ElementsInError true, setting this to true sets
                // ElementsInError to false and then refreshes.
                RaisePropertyChanged(() => ElementsToBeSync);
                // If ElementsToBeSync is true ElementsInError must be false
                if (ElementsInError & value)
                    ElementsInError = false;

                UpdateWorkRequests();
            }
        }

        public bool ElementsWithFile
        {
            get
            {
                return settings.WReqsSearchFilterONWithFilesItems;
            }

            set
            {
                settings.WReqsSearchFilterONWithFilesItems = value;
                RaisePropertyChanged(() => ElementsWithFile);
                UpdateWorkRequests();
            }
        }

        public bool IsSearching
        {
            get
            {
                return isSearching;
            }

            // Turning search off clears the text filter. That filter's setter refreshes the list,
            // and because the text is now empty it does not set IsSearching again, so there is no
            // loop.
            private set
            {
                isSearching = value;
                RaisePropertyChanged(() => IsSearching);
                if (!IsSearching)
                    WreqsTextFilter = string.Empty;
            }
        }

        public bool IsSearchWithQRCodeVisible { get => !deviceInfo.IsZebraDevice(); }

        public string NBWreqsToSyncStr
        {
            get
            {
                int NB = NBWreqsToSync;
                // Zero or a negative count gives an empty string rather than "0". For example, 3
                // pending requests give "3" in the current culture.
                return NB > 0 ? NB.ToString(CultureInfo.CurrentCulture) : string.Empty;
            }
        }

        private int NBWreqsToSync
        {
            get
            {
                // Read from the sync service on every access, so the count is always current but
                // costs a call each time it is read.
                return wreqSyncService.WorkRequestsToSendCount();
            }
        }

        public bool SyncColored
        {
            get
            {
                // Stays true until the first work request sync has been done, and afterwards
                // whenever any request is waiting to be sent.
                return !settings.FirstWorkRequestSyncDone || NBWreqsToSync > 0;
            }
        }

        public string UserCode { get { return currentUserService.UserCode; } }

        public LazyLoadCellCollection<WorkRequestCell> WorkRequests { get; private set; }

        public string WreqsTextFilter
        {
            get
            {
                return settings.WReqsSearchFilterText;
            }

            set
            {
                settings.WReqsSearchFilterText = value;
                RaisePropertyChanged(() => WreqsTextFilter);
                UpdateWorkRequests();
                // Any non-empty text, typed or scanned, opens search mode. Clearing the text
                // leaves the mode as it is.
                if (!string.IsNullOrEmpty(WreqsTextFilter) && !IsSearching)
                    IsSearching = true;
            }
        }

        #endregion Binding properties

        #region Library

        public string ErrorEltsLabel { get { return TranslationsService.GetLabel(Label.Lbl_ShowErrorElements); } }

        public string MyEltsLabel { get { return TranslationsService.GetLabel(Label.Lbl_ShowMyItems); } }

        public string TitleView { get { return TranslationsService.GetLabel(Label.Ttl_Title_View_WorkRequests); } }

        public string ToSyncEltsLabel { get { return TranslationsService.GetLabel(Label.Lbl_ShowToSyncElements); } }

        public string WithFileEltsLabel { get { return TranslationsService.GetLabel(Label.Lbl_ShowWithFileElements); } }

        #endregion Library

        #region Commands
        public IMvxCommand ErrorEltsCommand
        {
            get
            {
                // Each filter command only flips its flag. The property setter does the
                // persisting, the mutual exclusion and the refresh.
                errorEltsCommand = errorEltsCommand ?? new MvxCommand(() => ElementsInError = !ElementsInError);
                return errorEltsCommand;
            }
        }

        public IMvxCommand MyElementsCommand
        {
            get
            {
                myElementsCommand = myElementsCommand ?? new MvxCommand(() => ElementsOfMine = !ElementsOfMine);
                return myElementsCommand;
            }
        }

        public IMvxCommand SearchWithQRCodeCommand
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
                // Toggling off clears the text filter through the IsSearching setter.
                searchWithTextCommand = searchWithTextCommand ?? new MvxCommand(() => IsSearching = !IsSearching);
                return searchWithTextCommand;
            }
        }

        public IMvxAsyncCommand<WorkRequestCell> ShowWorkRequestCommand
        {
            get
            {
                showWorkRequestCommand = showWorkRequestCommand ?? new MvxAsyncCommand<WorkRequestCell>(ExecuteShowWorkRequest);
                return showWorkRequestCommand;
            }
        }

        public IMvxAsyncCommand SyncWorkRequestCommand
        {
            get
            {
                syncWorkRequestCommand = syncWorkRequestCommand ?? new MvxAsyncCommand(ExecuteSyncWorkRequestsCommand);
                return syncWorkRequestCommand;
            }
        }

        public IMvxCommand ToSyncEltsCommand
        {
            get
            {
                toSyncEltsCommand = toSyncEltsCommand ?? new MvxCommand(() => ElementsToBeSync = !ElementsToBeSync);
                return toSyncEltsCommand;
            }
        }

        public IMvxCommand WithFileEltsCommand
        {
            get
            {
                withFileEltsCommand = withFileEltsCommand ?? new MvxCommand(() => ElementsWithFile = !ElementsWithFile);
                return withFileEltsCommand;
            }
        }

        public IMvxAsyncCommand<WorkRequestCell> WorkRequestToWorkOrderCommand
        {
            get
            {
                workRequestToWorkOrderCommand = workRequestToWorkOrderCommand ?? new MvxAsyncCommand<WorkRequestCell>(ExecuteWorkRequestToWorkOrder);
                return workRequestToWorkOrderCommand;
            }
        }

        /// <summary>
        /// Private because it is not bound on the view. LoadWorkRequestCell hands it to every cell
        /// as that cell's DeleteCommand.
        /// </summary>
        private ICommand DeleteWorkRequestCommand
        {
            get
            {
                deleteWorkRequestCommand = deleteWorkRequestCommand ?? new MvxAsyncCommand<WorkRequestCell>(ExecuteDeleteWorkRequestCommand);
                return deleteWorkRequestCommand;
            }
        }

        #endregion Commands

        #region Methods

        /// <summary>
        /// Builds the filtered id list from the current five filters and pushes it into
        /// WorkRequests.
        /// </summary>
        protected async Task UpdateWorkRequestsAsync()
        {
            // The id query runs on a pool thread so a large store does not block the UI.
            var t = Task.Run(async () =>
            {
                var ids = wreqSyncService.GetAllWorkRequestIds(WreqsTextFilter, ElementsOfMine, ElementsInError, ElementsToBeSync, ElementsWithFile);
                // ObjectIds and the two sync indicators are bound to the view, so they are
                // assigned and raised on the main thread.
                await GetAsyncDispatcher().ExecuteOnMainThreadAsync(() => {
                    WorkRequests.ObjectIds = ids;
                    RaisePropertyChanged(() => NBWreqsToSyncStr);
                    RaisePropertyChanged(() => SyncColored);
                }, true);
            }
            );
            await t;
            if (t.IsFaulted)
                throw t.Exception;
        }

        /// <summary>
        /// Asks the user to confirm, optionally collects custom field answers, then asks the
        /// service to convert the request and queues asset, work request and work order syncs.
        /// </summary>
        private async Task AskWorkRequestToWorkOrder(WorkRequestCell workRequestCell, CancellationToken cancellationToken)
        {
            // Cancelling the confirmation leaves everything unchanged.
            bool WrToWo = await MessageDialog.AskAsync(TranslationsService.GetLabel(Label.Ttl_AskWorkRequestToWorkOrder), TranslationsService.GetLabel(Label.Lbl_Title_OK_Cancel), string.Empty, string.Format(CultureInfo.CurrentCulture, TranslationsService.GetLabel(Label.Lbl_ReallyWantConvert0ToWorkOrder), workRequestCell.Code));

            if (!WrToWo)
            {
                return;
            }

            IList<AppCustomField> appCustomFields = null;
            bool cancelOrError = false;

            List<CustomFieldMobile> customFields = null;
            // Custom fields are fetched and answered only when the back-office parameters request
            // them. Otherwise appCustomFields stays null and conversion proceeds directly.
            if (backOfficeParametersService.GetWorkRequestsParameters().HasWorkRequestToWorkOrderAndUseCustomField)
            {
                await ExecuteSyncFunctionAsync(TranslationsService.GetLabel(Label.Lbl_1G_DownloadingMyIntervData), async () =>
                {
                    // The flag is set before the await and reset only after it, so it stays true
                    // if the download throws or does not run to the end. Convert.ToInt32 requires
                    // the cell code to be a numeric string.
                    cancelOrError = true;
                    customFields = await customFieldService.GetCustomFieldsWRToWO(Convert.ToInt32(workRequestCell.Code));
                    cancelOrError = false;
                });

                // An empty or null field list skips the form, and conversion goes ahead without
                // answers.
                if (!cancelOrError && customFields != null && customFields.Any())
                {
                    try
                    {
                        appCustomFields = await NavigationService.Navigate<CustomFieldsViewModel, CustomFieldsViewModelParameters, IList<AppCustomField>>(
                            new CustomFieldsViewModelParameters()
                            {
                                Title = TranslationsService.GetLabel(Label.Ttl_AnswerCustomFields) + " " + workRequestCell.Code,
                                CustomsFields = customFields
                            });
                        // A null result from the custom fields page, or a cancelled navigation,
                        // counts as a cancel and stops the conversion.
                        if (appCustomFields == null)
                            cancelOrError = true;
                    }
                    catch (TaskCanceledException)
                    {
                        cancelOrError = true;
                    }
                }
            }

            if (!cancelOrError)
            {
                // Waits 300 ms after the custom fields page before starting the conversion step.
                await Task.Delay(300);

                await ExecuteSyncFunctionAsync(TranslationsService.GetLabel(Label.Lbl_1G_LaunchingWorkRequestToWorkOrder), async () =>
                {
                    await wreqSyncService.AskWorkRequestToWorkOrder(workRequestCell.Id, appCustomFields);

                    ProgressView.ShowProgressView(TranslationsService.GetLabel(Label.Lbl_2G_SearchingForNewAsset));
                    // RequestSync only queues scheduler work. The progress labels are set here,
                    // and the sync results arrive later as scheduler messages.
                    schedulerService.RequestSync(AsyncWorkType.AssetSync, null, this.GetType().Name);

                    // A cancel between requests skips the remaining syncs. The conversion already
                    // sent is not undone.
                    if (cancellationToken.IsCancellationRequested)
                        return;
                    ProgressView.ShowProgressView(TranslationsService.GetLabel(Label.Lbl_2G_SearchingForUpdateWorkRequest));
                    schedulerService.RequestSync(AsyncWorkType.WorkRequestSync, null, this.GetType().Name);

                    if (cancellationToken.IsCancellationRequested)
                        return;
                    ProgressView.ShowProgressView(TranslationsService.GetLabel(Label.Lbl_2G_SearchingForUpdateWorkOrder));
                    schedulerService.RequestSync(AsyncWorkType.WorkOrderSync, null, this.GetType().Name);
                });
                // Refreshes the list even when the cancel stopped the remaining sync requests
                // early.
                await UpdateWorkRequestsAsync();
            }
        }

        private async Task ExecuteDeleteWorkRequestCommand(WorkRequestCell cell)
        {
            // IsBusy guards against a second delete starting while the confirmation or deletion is
            // still running.
            if (IsBusy)
                return;

            AppWorkRequest wReq = await wreqSyncService.GetWorkRequest(cell.Id, null);

            // A cell whose request can no longer be loaded is ignored without asking the user.
            if (wReq == null)
                return;

            try
            {
                IsBusy = true;

                bool delete = await MessageDialog.AskAsync(
                    title: TranslationsService.GetLabel(Label.Lgm_ManageLocalData),
                    mess: TranslationsService.GetLabel(Label.Ttl_AskDeleteWorkRequest),
                    yes: TranslationsService.GetLabel(Label.Lbl_Confirm), no: TranslationsService.GetLabel(Label.Cancel));

                // The list is refreshed even when the user declines, so the visible rows match the
                // store.
                if (delete)
                    await wreqSyncService.DeleteWorkRequestAsync(wReq);

                await UpdateWorkRequestsAsync();
            }
            finally
            {
                // Reset in finally so that a failed delete does not leave the screen busy.
                IsBusy = false;
            }
        }

        private async Task ExecuteSearchWithQRCode()
        {
            string ret = await flashService.GetQRCodeAsync();
            // A null scan result becomes an empty string. Either way the setter stores it and
            // refreshes, so a failed scan clears any previous filter.
            WreqsTextFilter = !string.IsNullOrEmpty(ret) ? ret : string.Empty;
        }

        private async Task ExecuteShowWorkRequest(WorkRequestCell cell)
        {
            try
            {
                // Local requests open in the editable view, but only when the user has at least
                // the SHOWLIST right on the request's body. Without it, a message names the body
                // instead.
                if (cell.WorkRequestType == nameof(AppWorkRequest))
                {
                    if (NewControlService.IsBodyRightDocumentEqualOrMore(RightDocumentCode.SHOWLIST, cell.BodyId, RightDocumentTypes.WorkRequest))
                        await NavigationService.Navigate<WorkRequestViewModel, WorkRequestViewModelParameters, bool>(new WorkRequestViewModelParameters { Parameter = cell.Id });
                    else
                    {
                        var body = await bodyService.GetItemByIdAsync(cell.BodyId);
                        MessageDialog.SendLightMessage(string.Format(CultureInfo.CurrentCulture,
                            TranslationsService.GetLabel(Label.Lbl_OneOrMoreControlsAreNotAuthorized), body.Name));
                    }
                }
                else
                {
                    // Requests of any other type open read-only, and their type is passed to the
                    // view.
                    await NavigationService.Navigate<WorkRequestViewModel, WorkRequestViewModelParameters, bool>(
                        new WorkRequestViewModelParameters
                        {
                            Parameter = cell.Id,
                            ViewIsEnabled = false,
                            WorkOrderTypeOf = cell.WorkRequestType
                        });
                }
            }
            finally
            {
                // Runs in finally so the list reflects any change made in the detail view, and
                // also refreshes when navigation throws.
                await UpdateWorkRequestsAsync();
            }
        }

        private async Task ExecuteSyncWorkRequestsCommand()
        {
            // Progress is shown before the connection check. The offline branch hides it again,
            // and OnWorkRequestSyncEnd hides it once the send finishes.
            ProgressView.ShowProgressView(TranslationsService.GetLabel(Label.Lbl_2G_SearchingForUpdateWorkRequest));

            bool CheckOk = await CheckConnection();
            if (CheckOk)
            {
                // The ticket is kept so the end message of this send can be recognised among other
                // scheduler work.
                sendTickets.Add(schedulerService.RequestSync(AsyncWorkType.WorkRequestSend, null, this.GetType().Name));
            }
            else
            {
                // The offline message depends on whether anything is waiting to be sent: with
                // pending items it speaks of sending, otherwise of syncing.
                MessageDialog.SendLightMessage(TranslationsService.GetLabel(NBWreqsToSync > 0 ? Label.Lbl_YouCanSendYourWorkRequestInNetwork : Label.Lbl_YouCanSyncYourWorkRequestInNetwork));
                ProgressView.HideAllProgressViews();
            }
        }

        /// <summary>
        /// Only requests that are not local AppWorkRequest entries can be converted. The
        /// back-office parameters choose which right is checked, and the branches are tried in
        /// order.
        /// </summary>
        private async Task ExecuteWorkRequestToWorkOrder(WorkRequestCell cell, CancellationToken cancellationToken)
        {
            if (cell.WorkRequestType != nameof(AppWorkRequest))
            {
                var workRequestsParameters = backOfficeParametersService.GetWorkRequestsParameters();
                if (workRequestsParameters.HasWorkRequestToWorkOrderAndHasToCheckCreateWORight)
                {
                    if (NewControlService.IsBodyRightDocumentEqualOrMore(RightDocumentCode.CREATE, cell.BodyId, RightDocumentTypes.WorkRequest))
                    {
                        await AskWorkRequestToWorkOrder(cell, cancellationToken);
                    }
                }
                else if (workRequestsParameters.HasWorkRequestToWorkOrderAndHasToCheckWRToWORight)
                {
                    // In this mode, a request that already has a work order code is not offered
                    // for conversion again.
                    if (NewControlService.IsBodyRightDocumentEqualOrMore(RightDocumentCode.WorkOrderWrToWorkOrder, cell.BodyId, RightDocumentTypes.WorkRequest)
                        && string.IsNullOrWhiteSpace(cell.WorkOrderCode))
                    {
                        await AskWorkRequestToWorkOrder(cell, cancellationToken);
                    }
                }
                else
                {
                    // When neither right check is configured, the general menu control decides. A
                    // missing control counts as disabled.
                    var wreqToWorderRight = NewControlService.GetControlInfoGeneral(ControlIdentifier.MobileMenu_AskWreqToWorder);
                    if (wreqToWorderRight != null && wreqToWorderRight.Enabled)
                        await AskWorkRequestToWorkOrder(cell, cancellationToken);
                }
            }
        }

        /// <summary>
        /// Row factory used by the lazy collection. It returns null when the id is no longer in the
        /// current list or its line cannot be found.
        /// </summary>
        private WorkRequestCell LoadWorkRequestCell(ObjectId oId)
        {
            int i = WorkRequests.ObjectIds.IndexOf(oId);
            if (i < 0)
                return null;

            // Local requests and back-office requests are read from different stores. The object
            // type on the id decides which store is used.
            WorkRequestLine wReqLine = oId.ObjectType == nameof(AppWorkRequest)
                ? wreqSyncService.GetWorkRequestLine(oId.Id)
                : wreqSyncService.GetBackOfficeWorkRequestLine(oId.Id);
            if (wReqLine == null)
                return null;
            wReqLine.ObjectType = oId.ObjectType;

            // IsLast and IsEven come from the row's position. For example, with 5 ids, index 4 is
            // last, and indexes 0, 2 and 4 are even.
            return new WorkRequestCell(CultureAndGlobalizationService, backOfficeParametersService, wReqLine)
            {
                DeleteCommand = DeleteWorkRequestCommand,
                IsLast = i == WorkRequests.Count - 1,
                IsEven = i % 2 == 0
            };
        }

        /// <summary>
        /// Finishes the progress display and refreshes the list for both sync and send.
        /// </summary>
        private void OnWorkRequestSyncEnd(PaginatedSyncEndMessage mess)
        {
            if (mess.WorkType == AsyncWorkType.WorkRequestSync)
            {
                SetProgressEnd();
                UpdateWorkRequests();
            }
            else if (mess.WorkType == AsyncWorkType.WorkRequestSend)
            {
                SetProgressEnd();
                UpdateWorkRequests();

                ProgressView.HideAllProgressViews();
                // Send results are shown only for tickets started here. The tickets are then
                // cleared and a full work request sync is queued, so the list picks up the server
                // state.
                if (mess.WorkTicket != Guid.Empty && sendTickets.Contains(mess.WorkTicket))
                {
                    sendTickets.Clear();
                    // A missing send result is reported as an unknown error, the same as an
                    // explicit unknown error.
                    if ((mess.SendRes == null) || mess.SendRes.IsUnknownError)
                    {
                        MessageDialog.SendLightMessage(TranslationsService.GetLabel(Label.Lbl_Messag_UnknowSendError));
                    }
                    else if (!string.IsNullOrEmpty(mess.SendRes.MessageToDisplay))
                    {
                        MessageDialog.SendLightMessage(mess.SendRes.MessageToDisplay);
                    }
                    schedulerService.RequestSync(AsyncWorkType.WorkRequestSync, null, this.GetType().Name);
                }
            }
        }

        /// <summary>
        /// Refreshing on each progress message lets rows appear while pages are still arriving.
        /// </summary>
        private void OnWorkRequestSyncProgress(PaginatedSyncProgressMessage mess)
        {
            if (mess.WorkType == AsyncWorkType.WorkRequestSync)
            {
                // Only values that are present are applied, so a message without Max keeps the
                // previous maximum.
                if (mess.Max.HasValue)
                    ProgressMax = (int)mess.Max;
                if (mess.Count.HasValue)
                    ProgressValue = (int)mess.Count;
                UpdateWorkRequests();
            }
        }

        private void OnWorkRequestSyncStart(PaginatedSyncStartMessage mess)
        {
            if (mess.WorkType == AsyncWorkType.WorkRequestSync)
            {
                if (mess.Max.HasValue)
                    ProgressMax = (int)mess.Max;
                else
                    ProgressMax = 0;

                ProgressValue = 0;
            }
            else if (mess.WorkType == AsyncWorkType.WorkRequestSend)
            {
                // A send has no page count, so it is shown as one step out of two as soon as it
                // starts.
                ProgressMax = 2;
                ProgressValue = 1;
            }
        }

        private void OnWReqNumberChanged(WorkRequestNumberChanged mess)
        {
            UpdateWorkRequests();
        }

        /// <summary>
        /// Reports completion as 1 of 1 first, then resets both values to zero.
        /// </summary>
        private void SetProgressEnd()
        {
            ProgressMax = 1;
            ProgressValue = 1;
            ProgressMax = 0;
            ProgressValue = 0;
        }

        private void SubscribeMessages()
        {
            // SubscribeOnMainThread runs the handlers on the UI thread, so they may set bound
            // progress properties directly. The tokens are stored so UnsubscribeMessages can
            // release them.
            tokenNbWreqChange = messengerService.SubscribeOnMainThread<WorkRequestNumberChanged>(OnWReqNumberChanged);
            tokenSyncStart = messengerService.SubscribeOnMainThread<PaginatedSyncStartMessage>(OnWorkRequestSyncStart);
            tokenSyncProgress = messengerService.SubscribeOnMainThread<PaginatedSyncProgressMessage>(OnWorkRequestSyncProgress);
            tokenSyncEnd = messengerService.SubscribeOnMainThread<PaginatedSyncEndMessage>(OnWorkRequestSyncEnd);
        }

        private void UnsubscribeMessages()
        {
            // Each token is checked for null, unsubscribed, disposed and cleared, so calling this
            // twice, or before subscribing, does nothing.
            if (tokenNbWreqChange != null)
            {
                messengerService.Unsubscribe<WorkRequestNumberChanged>(tokenNbWreqChange);
                tokenNbWreqChange.Dispose();
                tokenNbWreqChange = null;
            }

            if (tokenSyncProgress != null)
            {
                messengerService.Unsubscribe<PaginatedSyncProgressMessage>(tokenSyncProgress);
                tokenSyncProgress.Dispose();
                tokenSyncProgress = null;
            }

            if (tokenSyncStart != null)
            {
                messengerService.Unsubscribe<PaginatedSyncStartMessage>(tokenSyncStart);
                tokenSyncStart.Dispose();
                tokenSyncStart = null;
            }
            if (tokenSyncEnd != null)
            {
                messengerService.Unsubscribe<PaginatedSyncEndMessage>(tokenSyncEnd);
                tokenSyncEnd.Dispose();
                tokenSyncEnd = null;
            }
        }

        private void UpdateWorkRequests()
        {
            // The caller does not wait for the refresh, which lets property setters and message
            // handlers stay synchronous. The refresh itself marshals its UI updates to the main
            // thread.
            _ = Task.Run(async () => await UpdateWorkRequestsAsync());
        }

        #region IDisposable

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
            }
        }

        #endregion IDisposable

        #endregion Methods
    }
}
