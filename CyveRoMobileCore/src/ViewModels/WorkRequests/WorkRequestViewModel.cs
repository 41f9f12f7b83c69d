/*
 * Drives a screen that shows, edits, sends or converts into a work order a single work request.
 * Initialize loads the request through the sync service, registers it in the shared
 * current-editing document under its id, then builds child section view models bound to that id.
 * Sending saves the request with SyncWanted set and asks the scheduler for a send job. The
 * sync-end message carrying that job's ticket decides whether the screen closes or stays open with
 * refreshed data. When the view finally closes, a request still held is saved if dirty or deleted
 * otherwise, and its editing-document entry is removed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using DMA.Common.Enums;
using DMA.Common.Models;
using DMA.Common.ModelsAbstractClass;
using CyveRo.Mobile.Core.Helpers;
using CyveRo.Mobile.Core.Interfaces;
using CyveRo.Mobile.Core.Models;
using CyveRo.Mobile.Core.DL;
using CyveRo.Mobile.Core.Sal.Scheduler;
using CyveRo.Mobile.Core.Sal.Scheduler.AsyncWork;
using CyveRo.Mobile.Core.ViewModels.Common;
using CyveRo.Mobile.Core.ViewModels.CustomFields;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;

namespace CyveRo.Mobile.Core.ViewModels.WorkRequests
{
    /// <summary>
    /// Prepare receives the navigation parameters, and every close this class performs returns true
    /// as the bool result.
    /// </summary>
    public class WorkRequestViewModel : ParentViewModel<WorkRequestChildViewModel>, IWorkRequestViewModel, IMvxViewModel<WorkRequestViewModelParameters, bool>
    {
        #region Constructid

        public WorkRequestViewModel(ICheckAuthService checkAuthService,
                                    IProgressView progressView,
                                    IMvxMessenger messenger,
                                    IMessageDialog messDial,
                                    ITranslationsService transService,
                                    IBackOfficeConfigService backOfficeConfigService,
                                    IMvxNavigationService navigationService,
                                    IMvxLogProvider mvxLogProvider,
                                    IWReqSyncService wreqSyncService,
                                    IWorkRequestTitleService workRequestTitleService,
                                    IAddPhotoService addPhotoService,
                                    ICurrentEditingDocument currentEditingDocument,
                                    ICultureAndGlobalizationService cultureAndGlobalizationService,
                                    IAssetsService assetsService,
                                    ISchedulerService schedulerService,
                                    INewControlService newControlService,
                                    IBackOfficeParametersService backOfficeParametersService,
                                    ICustomFieldService customFieldService) : base(checkAuthService,
                                                                                   progressView,
                                                                                   messDial,
                                                                                   transService,
                                                                                   backOfficeConfigService,
                                                                                   navigationService,
                                                                                   mvxLogProvider,
                                                                                   cultureAndGlobalizationService,
                                                                                   newControlService)
        {
            this.messenger                  = messenger;
            this.wreqSyncService            = wreqSyncService;
            this.workRequestTitleService    = workRequestTitleService;
            this.addPhotoService            = addPhotoService;
            this.currentEditingDocument     = currentEditingDocument;
            this.assetsService              = assetsService;
            this.schedulerService           = schedulerService;
            this.backOfficeParametersService = backOfficeParametersService;
            this.customFieldService         = customFieldService;
            IsBusy                          = false;
            // The ticket list must exist before SubscribeMessages runs, because every sync-end
            // message is checked against it.
            sendTickets                     = new List<Guid>();
        }
        #endregion
        #region Properties

        public override event EventHandler ChildLoaded;

        /// <summary>
        /// Becomes true only at the end of CreateChilds, at the moment ChildLoaded is raised.
        /// </summary>
        public override bool AreChildLoaded => areChildLoaded;
        private bool areChildLoaded = false;

        /// <summary>
        /// Set by the caller; ViewDestroy completes it with true when the view finishes, unless it
        /// has already completed or faulted.
        /// </summary>
        public TaskCompletionSource<object> CloseCompletionSource { get; set; }

        protected override bool CheckConnectionAuto => false;
        protected override bool NeedCloseOnAuthDenied => true;
        /// <summary>
        /// Needs a loaded request, unsaved changes as judged by the sync service, and no child
        /// reporting Required; with zero children All returns true, so only the first two
        /// conditions apply.
        /// </summary>
        protected bool SendEnabled => (wRequest != null &&
                                       wreqSyncService.WorkRequestIsDirty(appWorkRequest) &&
                                       Childs.All(x => !x.Required));
        public string PhotoButtonLabel => TranslationsService.GetLabel(Label.postPhoto).ToUpper();

        public string SendButtonLabel => TranslationsService.GetLabel(Label.postSendWorkRequest).ToUpper();
        /// <summary>
        /// An editable view shows the generic new-request title; a read-only view shows the
        /// request's own title, or an empty string before loading.
        /// </summary>
        public override string TitleView => viewIsEnabled ? TranslationsService.GetLabel(Label.newWorkRequestViewTitle) :
                                                            (wRequest?.Title ?? string.Empty);
        public string WrToWoButtonLabel => TranslationsService.GetLabel(Label.wrToWoButtonText).ToUpper();

        #region Commands
        public IMvxCommand PhotoCommand
        {
            get
            {
                // Built on first access and then reused, so bindings and RaiseCanExecuteChanged
                // always target the same instance.
                photoCommand = photoCommand ?? new MvxAsyncCommand(ExecuteAddPhotoAsync);
                return photoCommand;
            }
        }

        public IMvxCommand SendCommand
        {
            get
            {
                // CanExecute re-reads SendEnabled on each query, which is why Initialize and
                // ParentNeedUpdate raise CanExecuteChanged after the data or the children change.
                sendCommand = sendCommand ?? new MvxAsyncCommand(ExecuteSendWorkRequestAsync,
                                                                 () => SendEnabled);
                return sendCommand;
            }
        }

        public IMvxAsyncCommand WrToWoCommand
        {
            get
            {
                wrToWoCommand = wrToWoCommand ?? new MvxAsyncCommand(ExecuteWrToWoAsync,
                                                                     () => WrToWoEnabled);
                return wrToWoCommand;
            }
        }

        public bool PhotoEnabled
        {
            get
            {
                bool retval;
                // Dereferences wRequest, so it may only be read after InitAsync has loaded the
                // request; Initialize raises it only after that point.
                retval = NewControlService.GetControlInfoForBody(ControlIdentifier.Photo, wRequest.RefBody).Enabled;
                // Once the editing-document copy is marked as sent, adding photos is turned off
                // whatever the control configuration says.
                if (currentEditingDocument.WorkRequests[wRequest.Id] != null)
                    retval &= !currentEditingDocument.WorkRequests[wRequest.Id].IsSended;
                return retval;
            }
        }

        /// <summary>
        /// Both the control configuration and an editable view are required; a read-only view never
        /// shows the photo button.
        /// </summary>
        public bool PhotoVisible => NewControlService.GetControlInfoForBody(ControlIdentifier.Photo, wRequest.RefBody).Visible
                                    && viewIsEnabled;
        /// <summary>
        /// Send and the work-order conversion button are mutually exclusive: the editable view
        /// offers Send, and the read-only view offers conversion.
        /// </summary>
        public bool SendVisible => viewIsEnabled;
        public bool WrToWoVisible => !viewIsEnabled;
        protected bool WrToWoEnabled
        {
            get
            {
                bool retval = false;
                if (wRequest != null)
                {
                    // The back-office flags choose the rule, and the create-work-order check wins
                    // when both flags are set. For example, with only the second flag set, the
                    // right granted and WorkOrderCode empty, the result is true; a non-blank
                    // WorkOrderCode makes it false.
                    WorkRequestsParameters wreqParameters = backOfficeParametersService.GetWorkRequestsParameters();

                    if (wreqParameters.HasWorkRequestToWorkOrderAndHasToCheckCreateWORight)
                    {
                        retval = NewControlService.IsBodyRightDocumentEqualOrMore(RightDocumentCode.CreationOT, wRequest.RefBody, RightDocumentTypes.DemandeIntervention);
                    }
                    else if (wreqParameters.HasWorkRequestToWorkOrderAndHasToCheckWRToWORight)
                    {
                        retval = NewControlService.IsBodyRightDocumentEqualOrMore(RightDocumentCode.WrToWoDI, wRequest.RefBody, RightDocumentTypes.DemandeIntervention) &&
                                String.IsNullOrWhiteSpace(wRequest.WorkOrderCode);
                    }
                    else
                    {
                        // Without either flag, the general button configuration decides, and a
                        // missing ControlInfo counts as disabled.
                        ControlInfo info = NewControlService.GetControlInfoGeneral(ControlIdentifier.WorkRequestToWorkOrderButton);
                        retval = info != null && info.Enabled;
                    }
                }
                return wRequest != null && retval;
            }
        }
        #endregion

        #endregion

        #region Methods

        /// <summary>
        /// InitAsync must run before CreateChilds, because the children read wRequest.RefBody and
        /// the editing-document entry that InitAsync adds. Messages are subscribed last, so a
        /// sync-end message is never handled before the children exist.
        /// </summary>
        public override async Task Initialize()
        {
            await base.Initialize();

            await InitAsync();
            CreateChilds();

            await RaisePropertyChanged(() => PhotoEnabled);
            await RaisePropertyChanged(() => PhotoVisible);
            SendCommand.RaiseCanExecuteChanged();
            WrToWoCommand.RaiseCanExecuteChanged();

            SubscribeMessages();
        }

        /// <summary>
        /// Re-evaluates both commands. SendEnabled depends on the children's Required state, so
        /// this should run whenever a child changes.
        /// </summary>
        public override void ParentNeedUpdate()
        {
            SendCommand.RaiseCanExecuteChanged();
            WrToWoCommand.RaiseCanExecuteChanged();
        }

        public void Prepare(WorkRequestViewModelParameters parameter)
        {
            // A null parameter leaves empty ids and a null type. InitAsync then takes the
            // local-request path, because a null type never equals the back-office type name.
            wReqId = parameter?.Parameter ?? string.Empty;
            workRequestType = parameter?.WorkOrderTypeOf;
            assetId = parameter?.AssetId ?? string.Empty;
            bodyId = parameter?.BodieId ?? string.Empty;
            // viewIsEnabled stays at its default of true, meaning editable, unless the caller
            // gives an explicit value.
            if (parameter?.ViewIsEnabled != null)
                viewIsEnabled = parameter.ViewIsEnabled.Value;
        }

        /// <summary>
        /// Refreshes the parent first, then each child in turn, awaiting each one before the next.
        /// </summary>
        public override async Task RaiseAllPropertiesChanged()
        {
            await base.RaiseAllPropertiesChanged();
            foreach (WorkRequestChildViewModel vm in Childs)
                await vm.RaiseAllPropertiesChanged();
        }

        public async Task RaiseBodyChange()
        {
            // Picks up whatever object currently sits in the editing document for this id, which
            // may have been replaced since it was loaded, before notifying the parent and all
            // children.
            wRequest = currentEditingDocument.WorkRequests[wRequest.Id];
            await RaiseAllPropertiesChanged();
        }

        public override void ViewAppearing()
        {
            base.ViewAppearing();
            // Runs each time the view appears, but only once a request has been loaded.
            if (wRequest != null)
                wreqSyncService.VerifyBodyId(wRequest.RefBody);
        }

        public override void ViewDestroy(bool viewFinishing)
        {
            // Unsubscribing only when the view is finishing keeps sync-end handling alive while
            // the view is merely hidden.
            if (viewFinishing)
                UnsubscribeMessages();
            if (viewFinishing && wRequest != null)
            {
                // A request with unsaved changes is kept as a draft when the screen is finally closed;
                // an unchanged one is deleted, so opening and leaving a request without edits
                // leaves no draft behind. Both calls finish before the editing document is cleared
                // below.
                if (wreqSyncService.WorkRequestIsDirty(appWorkRequest))
                    Task.Run(async () =>
                    {
                        await wreqSyncService.SaveWorkRequestAsync(appWorkRequest);
                    }).Wait();
                else
                    Task.Run(async () =>
                    {
                        await wreqSyncService.DeleteWorkRequestAsync(appWorkRequest);
                    }).Wait();

                // Published after the save or delete has completed, so any listener sees the
                // stored state.
                SendWReqNumberChanged();
                ClearCurrentEditingDocument();
            }
            if (viewFinishing && CloseCompletionSource != null &&
                !CloseCompletionSource.Task.IsCompleted && !CloseCompletionSource.Task.IsFaulted)
                CloseCompletionSource?.TrySetResult(true);
            base.ViewDestroy(viewFinishing);
        }

        private void ClearCurrentEditingDocument()
        {
            // The ContainsKey guard makes a second call harmless. For example, after a send closes
            // the screen, wRequest is null, so ViewDestroy skips its cleanup entirely.
            if (wRequest != null && currentEditingDocument.WorkRequests.ContainsKey(wRequest.Id))
            {
                currentEditingDocument.WorkRequests[wRequest.Id] = null;
                currentEditingDocument.WorkRequests.Remove(wRequest.Id);
            }
        }

        /// <summary>
        /// The candidate sections come in a fixed order: info, detail, files, recipients. Only
        /// sections configured as visible are built, and the first one built is selected. For
        /// example, if Files is hidden, Childs holds three items and Info is selected.
        /// </summary>
        private void CreateChilds()
        {
            lock (Childs)
            {
                List<Tuple<Type, ControlIdentifier>> infoList = new List<Tuple<Type, ControlIdentifier>>
                {
                    new Tuple<Type, ControlIdentifier>(typeof(WorkRequestInfoViewModel), ControlIdentifier.InfosDi),
                    new Tuple<Type, ControlIdentifier>(typeof(WorkRequestDetailViewModel), ControlIdentifier.DetailDi),
                    new Tuple<Type, ControlIdentifier>(typeof(WorkRequestFilesViewModel), ControlIdentifier.FilesDi),
                    new Tuple<Type, ControlIdentifier>(typeof(WorkRequestRecipientsViewModel), ControlIdentifier.RecipientsDi)
                };
                foreach (Tuple<Type, ControlIdentifier> it in infoList)
                {
                    ControlInfo controlInfo = NewControlService.GetControlInfoForBody(it.Item2, wRequest.RefBody);
                    if (controlInfo.Visible)
                    {
                        // Each child is built through the IoC container, so its constructor
                        // dependencies get resolved.
                        WorkRequestChildViewModel curr = Mvx.IoCProvider.IoCConstruct(it.Item1) as WorkRequestChildViewModel;
                        curr.WorkRequestId = wRequest.Id;
                        // A sent request or a read-only view forces the section's controls off,
                        // whatever the configuration allows.
                        if (currentEditingDocument.WorkRequests[wRequest.Id].IsSended || !viewIsEnabled)
                            controlInfo.Enabled = false;
                        curr.ViewRight = controlInfo;
                        curr.ParentViewModel = this;
                        Childs.Add(curr);
                    }
                }
                if (Childs.Any())
                    Childs.First().Selected = true;
            }
            // The flag and the event are set after the lock is released, so handlers that read
            // Childs do not run while the lock is held.
            areChildLoaded = true;
            ChildLoaded?.Invoke(this, EventArgs.Empty);
        }

        private async Task InitAsync()
        {

            // Request titles are loaded before the request itself.
            await workRequestTitleService.LoadAsync();

            // The choice is a string comparison against the back-office type name; any other
            // value, including null, loads a local request, with the body id passed only when it
            // is non-empty.
            if (workRequestType == typeof(BackOfficeWorkRequest).Name)
            {
                BackOfficeWorkRequest backOfficeWorkRequest = await wreqSyncService.GetBackOfficeWorkRequest(wReqId);
                wRequest = backOfficeWorkRequest;
            }
            else
            {
                wRequest = await wreqSyncService.GetWorkRequest(wReqId, !String.IsNullOrEmpty(bodyId) ? bodyId : null);
            }

            IList<ObjectId> costCenterIds = await assetsService.GetAssetsLightWhere(String.Empty,
                                                                                    wRequest.RefBody,
                                                                                    EntityType.CentreDeCout, string.Empty,
                                                                                    AssetDest.IsForWorkRequestAndWorkOrder,
                                                                                    true);
            // A default cost center is filled in only when exactly one matches the request's body;
            // with zero or several matches the existing value is left alone.
            if (costCenterIds.Count == 1)
                wRequest.DefaultCostCenter = (await assetsService.GetAssetLight(costCenterIds.Single().Id)).Code;

            // Body and asset override the loaded values only when both are given; if just one is
            // given, neither changes.
            if (!String.IsNullOrEmpty(bodyId) && !String.IsNullOrEmpty(assetId))
            {
                wRequest.RefBody = bodyId;
                wRequest.AssetId = assetId;
            }

            // Registers the entry that the children look up through WorkRequestId and that
            // ClearCurrentEditingDocument later removes.
            currentEditingDocument.WorkRequests.Add(wRequest.Id, wRequest);
        }

        private async Task ExecuteAddPhotoAsync()
        {
            // The bytes from the photo service are stored on the request, and then only the files
            // section is refreshed, if it exists.
            byte[] bytes = await addPhotoService.AddPhotoAsync();
            await wreqSyncService.AddJpegAsync(appWorkRequest, bytes);

            WorkRequestFilesViewModel filesChild = Childs.OfType<WorkRequestFilesViewModel>().FirstOrDefault();
            if (filesChild != null)
                await filesChild.RaiseAllPropertiesChanged();
        }

        private async Task ExecuteSendWorkRequestAsync(CancellationToken cancellationToken)
        {
            ProgressView.ShowProgressView(TranslationsService.GetLabel(Label.progressWording));
            // The flag is set before saving so it is stored even if the send never leaves the
            // device.
            appWorkRequest.SyncWanted = true;

            await wreqSyncService.SaveWorkRequestAsync(appWorkRequest);
            if (await CheckConnection())
            {
                // The ticket is remembered so OnReceiveSyncEndMessage can tell this send's
                // completion apart from other sync jobs. The progress view stays up until that
                // message arrives.
                Guid ticket = schedulerService.RequestSync(AsyncWorkType.WorkRequestSend, null, GetType().Name);
                sendTickets.Add(ticket);
            }
            else
            {
                MessageDialog.SendLightMessage(TranslationsService.GetLabel(Label.msgSendingWorkRequestDenied));
                ClearCurrentEditingDocument();
                // Nulling the request makes ViewDestroy skip its save-or-delete step. The request
                // has already been saved above with SyncWanted set.
                wRequest = null;
                SendWReqNumberChanged();
                ProgressView.HideAllProgressViews();
                await NavigationService.Close(this, true);
            }
        }

        private async Task ExecuteWrToWoAsync(CancellationToken cancellationToken)
        {
            await AskWorkRequestToWorkOrder(wRequest.Code, wRequest.Id, cancellationToken);
        }

        /// <summary>
        /// When the back office requires custom fields, they are fetched and filled in on a
        /// separate screen first. cancelOrError is set before the fetch and cleared after it, so a
        /// fetch that does not complete normally leaves it true and stops the conversion. code must
        /// parse as an Int32.
        /// </summary>
        private async Task AskWorkRequestToWorkOrder(string code, string id, CancellationToken cancellationToken)
        {
            IList<AppCustomField> appCustomFields = null;
            bool cancelOrError = false;
            List<CustomFieldMobile> customFields = null;
            if (backOfficeParametersService.GetWorkRequestsParameters().HasWorkRequestToWorkOrderAndUseCustomField)
            {
                await ExecuteSyncFunctionAsync(TranslationsService.GetLabel(Label.gettingWoFields), async () =>
                {
                    cancelOrError = true;
                    customFields = await customFieldService.GetCustomFieldsWRToWO(Convert.ToInt32(code));
                    cancelOrError = false;
                });
                // If no custom fields come back, the conversion still goes ahead with
                // appCustomFields left null.
                if (!cancelOrError && customFields != null && customFields.Any())
                {
                    try
                    {
                        appCustomFields = await NavigationService.Navigate<CustomFieldsViewModel, CustomFieldsViewModelParameters,
                                                                           IList<AppCustomField>>(
                            new CustomFieldsViewModelParameters()
                            {
                                Title = TranslationsService.GetLabel(Label.wrValidation) + " " + code,
                                CustomsFields = customFields,
                            }, null);


                        // A null result from the custom-fields screen, or a cancelled navigation,
                        // counts as the user backing out.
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
                await Task.Delay(300);
                // After the conversion request, the asset, work-request and work-order syncs are
                // requested in that order, each with its own progress label. A cancellation
                // between steps skips the remaining requests.
                await ExecuteSyncFunctionAsync(TranslationsService.GetLabel(Label.progressWorkRequestToWorkOrder), async () =>
                {
                    await wreqSyncService.AskWorkRequestToWorkOrder(id, appCustomFields);
                    ProgressView.ShowProgressView(TranslationsService.GetLabel(Label.progressWOCreating));
                    schedulerService.RequestSync(AsyncWorkType.AssetSync, null, GetType().Name);

                    if (cancellationToken.IsCancellationRequested) return;
                    ProgressView.ShowProgressView(TranslationsService.GetLabel(Label.progressWording));
                    schedulerService.RequestSync(AsyncWorkType.WorkRequestSync, null, GetType().Name);

                    if (cancellationToken.IsCancellationRequested) return;
                    ProgressView.ShowProgressView(TranslationsService.GetLabel(Label.progressWOReceiving));
                    schedulerService.RequestSync(AsyncWorkType.WorkOrderSync, null, GetType().Name);
                });
                // The screen closes even if cancellation skipped some syncs; nulling wRequest
                // keeps ViewDestroy from saving or deleting the converted request.
                ClearCurrentEditingDocument();
                wRequest = null;
                await NavigationService.Close(this, true);
            }
        }
        #region ReceiveMessage

        /// <summary>
        /// Acts only on the send job this screen started, or on a later work-request sync once no
        /// send is pending. A missing result, an unknown error, a network error or acceptance of
        /// this id all close the screen. Any other result keeps it open with a reloaded request.
        /// </summary>
        private async Task OnReceiveSyncEndMessage(PaginatedSyncEndMessage message)
        {
            if (message.WorkType == AsyncWorkType.WorkRequestSend && sendTickets.Contains(message.WorkTicket))
            {
                // Clearing the tickets lets the WorkRequestSync branch below handle the refresh
                // sync requested in either outcome.
                sendTickets.Clear();
                SendResult sendRes = message.SendRes;
                if (sendRes == null || sendRes.IsUnknownError || sendRes.IsNetworkError || sendRes.Accepted.Contains(wRequest.Id))
                {
                    if (sendRes == null || sendRes.IsUnknownError)
                        MessageDialog.SendLightMessage(TranslationsService.GetLabel(Label.msgSyncFinishedWithError));
                    else if (!String.IsNullOrEmpty(sendRes.MessageToDisplay))
                        MessageDialog.SendLightMessage(sendRes.MessageToDisplay);
                    ClearCurrentEditingDocument();
                    wRequest = null;
                    schedulerService.RequestSync(AsyncWorkType.WorkRequestSync, null, GetType().Name);
                    ProgressView.HideAllProgressViews();
                    SendWReqNumberChanged();
                    await NavigationService.Close(this, true);
                } else
                {
                    if (!String.IsNullOrEmpty(sendRes?.MessageToDisplay))
                        MessageDialog.SendLightMessage(sendRes.MessageToDisplay);
                    // Reloads the stored request and puts it back into the editing document, so
                    // the children see the server's verdict.
                    wRequest = await wreqSyncService.GetWorkRequest(wRequest.Id);
                    currentEditingDocument.WorkRequests[wRequest.Id] = appWorkRequest;
                    foreach (WorkRequestChildViewModel child in Childs)
                        child.ViewRight.Enabled &= !appWorkRequest.IsSended;
                    schedulerService.RequestSync(AsyncWorkType.WorkRequestSync, null, GetType().Name);
                }
            }
            else if (message.WorkType == AsyncWorkType.WorkRequestSync && sendTickets.Count == 0)
            {
                ProgressView.HideAllProgressViews();
                await RaiseAllPropertiesChanged();
            }
        }

        private void SendWReqNumberChanged()
        {
            // Published with this view model as the sender after every path that saves, deletes or
            // hands off the request.
            messenger.Publish(new WorkRequestNumberChanged(this));
        }

        private void SubscribeMessages()
        {
            // The token is kept in a field, which the MvvmCross messenger needs to keep the
            // subscription alive. The handler runs on the main thread.
            tokenSyncEnd = messenger.SubscribeOnMainThread<PaginatedSyncEndMessage>(async (mess) =>
            {
                await OnReceiveSyncEndMessage(mess);
            });
        }

        private void UnsubscribeMessages()
        {
            // Safe to call more than once, because the token is nulled after it is disposed.
            if (tokenSyncEnd != null)
            {
                messenger.Unsubscribe<PaginatedSyncEndMessage>(tokenSyncEnd);
                tokenSyncEnd.Dispose();
                tokenSyncEnd = null;
            }
        }
        #endregion
        #endregion

        #region Variables
        /// <summary>
        /// Compared with the BackOfficeWorkRequest type name to decide which loader InitAsync uses.
        /// </summary>
        public string workRequestType = string.Empty;
        private readonly IAddPhotoService addPhotoService;
        private readonly IAssetsService assetsService;
        private readonly IBackOfficeParametersService backOfficeParametersService;
        private readonly ICurrentEditingDocument currentEditingDocument;
        private readonly ICustomFieldService customFieldService;
        private readonly IMvxMessenger messenger;
        private readonly ISchedulerService schedulerService;
        private readonly List<Guid> sendTickets;
        private readonly IWorkRequestTitleService workRequestTitleService;
        private readonly IWReqSyncService wreqSyncService;
        private MvxAsyncCommand photoCommand;
        private MvxAsyncCommand sendCommand;
        private MvxAsyncCommand wrToWoCommand;
        private string assetId = string.Empty;
        private string bodyId = string.Empty;
        /// <summary>
        /// True means editable. Prepare can set it to false to open the request read-only.
        /// </summary>
        private bool viewIsEnabled = true;
        private string wReqId = string.Empty;
        /// <summary>
        /// Null before InitAsync and again after the request is sent or converted. Several members
        /// dereference it without checking.
        /// </summary>
        private AppWorkRequestMobileAbstract<WRNewWorkRequestRecipient> wRequest = null;

        /// <summary>
        /// Yields null when wRequest is null or is not an AppWorkRequest, and that null is passed
        /// as is to the sync-service calls that use it.
        /// </summary>
        private AppWorkRequest appWorkRequest
        {
            get => wRequest as AppWorkRequest;
            set => wRequest = value;
        }

        #endregion
    }
}
