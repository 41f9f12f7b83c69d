/*
 * Shows the work orders of the current back-office work request as a list of item view models and
 * lets the user open one. Selecting an item checks navigability, rights and local database
 * presence before navigating. After the navigation call returns, a fresh cancellation source is
 * made and a work request sync is requested, and its ticket is kept. When a sync-end message with
 * that ticket arrives through the subscription made in InitializeChild, only the current work
 * request is reloaded and the list is raised again. ParentViewDestroy unsubscribes, forgets
 * tickets and cancels any pending reload.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading;
using System.Threading.Tasks;
using CyveRo.Mobile.Core.Helpers;
using CyveRo.Mobile.Core.Interfaces;
using CyveRo.Mobile.Core.Models;
using CyveRo.Mobile.Core.Sal.Scheduler;
using AsyncWork = CyveRo.Mobile.Core.Sal.Scheduler.AsyncWork;
using CyveRo.Mobile.Core.ViewModels.Common.WorkOrders;
using CyveRo.Mobile.Core.ViewModels.WorkOrders;
using DMA.Common.Enums;
using Microsoft.Extensions.Logging;
using MvvmCross.Commands;
using MvvmCross.IoC;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;


namespace CyveRo.Mobile.Core.ViewModels.WorkRequests
{
    public class WorkRequestWorkOrdersViewModel : WorkRequestChildViewModel
    {
        /// <summary>
        /// Token from SubscribeOnMainThread, null while not subscribed; kept so
        /// UnsubscribeSyncMessage can release it.
        /// </summary>
        protected MvxSubscriptionToken tokenSyncEnd;
        private readonly ICultureAndGlobalizationService _cultureAndGlobalization;
        private readonly IMessageDialog _messageDialog;
        private readonly IMvxMessenger _messenger;
        private readonly IMvxNavigationService _navigationService;
        private readonly ISchedulerService _schedulerService;
        private readonly ITranslationsService _translationsService;
        private readonly IWorkOrderService _workOrderService;
        private readonly IWReqSyncService _workRequestSyncService;
        private readonly IBackOfficeParametersService _backOfficeParametersService;
        /// <summary>
        /// Tickets returned by RequestSync for this instance. Only sync-end messages carrying one
        /// of them trigger a reload.
        /// </summary>
        private readonly List<Guid> _myTickets;
        /// <summary>
        /// Token of the current _cts, replaced each time UpdateCancellationToken runs, so
        /// cancelling the old source stops only the reload started under it.
        /// </summary>
        private CancellationToken _ct;
        private CancellationTokenSource _cts;
        private IMvxAsyncCommand<WorkRequestWorkOrderViewModel> _selectWorkOrderCommand;

        public WorkRequestWorkOrdersViewModel(ICheckAuthService checkAuthService,
                                              ICurrentEditingDocument currentEditingDocument,
                                              ITranslationsService transService,
                                              IMessageDialog messDial,
                                              ILoggerProvider loggerProvider,
                                              IMvxNavigationService navigationservice,
                                              ICultureAndGlobalizationService cultureAndGlobalizationService,
                                              INewControlService newControlService,
                                              IMvxIoCProvider mvxIoCProvider,
                                              IMvxMessenger mvxMessenger,
                                              ISchedulerService schedulerService,
                                              IWorkOrderService workOrderService,
                                              IWReqSyncService workRequestSyncService,
                                              IBackOfficeParametersService backOfficeParametersService)
            : base(checkAuthService,
                   currentEditingDocument,
                   loggerProvider,
                   newControlService,
                   mvxIoCProvider)
        {
            _cultureAndGlobalization = cultureAndGlobalizationService;
            _messageDialog = messDial;
            _messenger = mvxMessenger;
            _navigationService = navigationservice;
            _schedulerService = schedulerService;
            _translationsService = transService;
            _workOrderService = workOrderService;
            _workRequestSyncService = workRequestSyncService;
            _backOfficeParametersService = backOfficeParametersService;
            _myTickets = new List<Guid>();
        }

        #region Shortcuts

        /// <summary>
        /// Constant false, so this child never counts as a required section.
        /// </summary>
        public override bool Required => false;

        #endregion

        #region Commands

        /// <summary>
        /// Created lazily on first access and cached in the field, so bindings always get the same
        /// instance.
        /// </summary>
        public IMvxAsyncCommand<WorkRequestWorkOrderViewModel> SelectWorkOrderCommand => _selectWorkOrderCommand = _selectWorkOrderCommand ?? new MvxAsyncCommand<WorkRequestWorkOrderViewModel>(ExecuteSelectWorkOrderCommand);

        #endregion

        #region Properties

        /// <summary>
        /// The translated label is upper-cased with the current culture.
        /// </summary>
        public override string ViewTitle => _translationsService.GetLabel(Label.LabelWorkRequestWorkOrders).ToUpper();

        public override Task InitializeChild()
        {
            // The matching unsubscribe happens in ParentViewDestroy.
            SubscribeSyncMessage();
            return base.InitializeChild();
        }

        public override void ParentViewDestroy(bool viewFinishing)
        {
            UnsubscribeSyncMessage();
            // With the list empty, any late sync-end message no longer matches.
            _myTickets.Clear();

            // Cancel must come before Dispose, because cancelling a disposed source throws. A
            // cancelled reload checks its token and skips writing into CurrentEditingDocument.
            if (_cts != null)
            {
                _cts.Cancel();
                _cts.Dispose();
                _cts = null;
            }

            base.ParentViewDestroy(viewFinishing);
        }

        /// <summary>
        /// Builds new item view models on every get, so each WorkOrders notification hands the view
        /// fresh instances. With three orders, IsEven runs true, false, true and the third also
        /// gets IsLast. A null or empty collection gives an empty list, and Last is never called on
        /// it.
        /// </summary>
        public List<WorkRequestWorkOrderViewModel> WorkOrders
        {
            get
            {
                var result = new List<WorkRequestWorkOrderViewModel>();
                if (BOWRequest.WorkOrders != null && BOWRequest.WorkOrders.Any())
                {
                    var pair = true;
                    foreach (var wo in BOWRequest.WorkOrders)
                    {
                        var date = GetLabelForListDate(wo.WorkOrderDueStartDate);
                        // Each item gets RefreshWorkOrderList as its callback and the
                        // ViewIsEnabled value at build time.
                        var internalViewModel = new WorkRequestWorkOrderViewModel(wo, RefreshWorkOrderList, ViewIsEnabled) { IsEven = pair, Date = date };
                        result.Add(internalViewModel);
                        pair = !pair;
                    }

                    result.Last().IsLast = true;
                }

                return result;
            }
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Formats the due start date through the culture service.
        /// </summary>
        private string GetLabelForListDate(DateTimeOffset diso)
        {
            return _cultureAndGlobalization.DisplayDateAndTime(diso);
        }

        /// <summary>
        /// Cancels and disposes the previous source so a reload queued under it stops, then makes a
        /// new source and token. It then requests a WorkRequestSync tagged with this type's name
        /// and keeps the returned ticket.
        /// </summary>
        private void UpdateCancellationToken()
        {
            if (_cts != null)
            {
                _cts.Cancel();
                _cts.Dispose();
            }

            _cts = new CancellationTokenSource();
            _ct = _cts.Token;
            _myTickets.Add(_schedulerService.RequestSync(AsyncWork.AsyncWorkType.WorkRequestSync, typeName: GetType().Name));
        }

        private async Task SyncMessageReceive(PaginatedSyncEndMessage msg)
        {
            // Ignores other work types and tickets requested elsewhere. The tickets are cleared
            // before awaiting, so another message cannot start a second reload for the same
            // request.
            if (msg.WorkType == AsyncWork.AsyncWorkType.WorkRequestSync && _myTickets.Contains(msg.WorkTicket))
            {
                _myTickets.Clear();
                // We have to synchronize only currently viewed work request, so unnecessary to call full synchronization (its finished)
                await UpdateOnlyCurrentWorkRequest(_ct);
            }
        }

        /// <summary>
        /// The rights check is chosen by the back-office RightPerBody parameter. When it is true,
        /// the body-level UpdateWorkOrderServices right for the request's body is used. Otherwise
        /// the general enabled flag of the WorkOrders control is used.
        /// </summary>
        private async Task ExecuteSelectWorkOrderCommand(WorkRequestWorkOrderViewModel workOrderViewModel)
        {
            // Before accessing the workorder, it must exist on the database.


            Func<bool> isAppropiateOrChildRightDocument = _backOfficeParametersService.GetWorkRequestsParameters().RightPerBody
                                                          ? (Func<bool>)(() => NewControlService.IsBodyRightDocumentEqualOrMore(RightDocumentCode.UpdateWorkOrderServices,
                                                                                                                                WRequest.RefBody,
                                                                                                                                RightDocumentTypes.WorkOrderBody))
                                                          : IsWorkOrderControlEnabled;


            // The checks short-circuit in order, so the asynchronous database lookup runs only
            // when the item is navigable and the rights check passes.
            if (!workOrderViewModel.ShouldBeNavigable
                || !isAppropiateOrChildRightDocument()
                || !await _workOrderService.IsBackOfficeWorkOrderExistInDatabase(workOrderViewModel.WorkOrderId))
            {
                // The label depends only on ShouldBeNavigable: navigable items get the next-sync
                // label and the rest get the permissions label.
                _messageDialog.SendLightMessage(_translationsService.GetLabel(workOrderViewModel.ShouldBeNavigable
                                                                                  ? Label.LabelWorkOrderIsAvailableToNavigateInTheNextSyncAttempt
                                                                                  : Label.LabelWorkOrderIsNotNavigableDueToPermissions));
                return;
            }

            // The navigation result is discarded. Once the awaited call returns, a sync is
            // requested so the list can pick up changes.
            await _navigationService.Navigate<WorkOrderViewModel, WorkOrderViewModelParameters, BooleanResult>(new WorkOrderViewModelParameters { WorkOrderId = workOrderViewModel.WorkOrderId });
            UpdateCancellationToken();
        }

        /// <summary>
        /// Returns at once if already cancelled. Otherwise it fetches the request on the thread
        /// pool and checks the token again before the main-thread step. That step replaces the
        /// entry in CurrentEditingDocument.WorkRequests under the same id and raises WorkOrders so
        /// the list is rebuilt.
        /// </summary>
        private async Task UpdateOnlyCurrentWorkRequest(CancellationToken ct)
        {
            try
            {
                if (ct.IsCancellationRequested)
                {
                    return;
                }

                await Task.Run(async () =>
                               {
                                   var bowRequest = await _workRequestSyncService.GetBackOfficeWorkRequest(BOWRequest.Id);
                                   if (!ct.IsCancellationRequested)
                                   {
                                       await GetAsyncDispatcher().ExecuteOnMainThreadAsync(() =>
                                                                                           {
                                                                                               CurrentEditingDocument.WorkRequests[BOWRequest.Id] = bowRequest;
                                                                                               RaisePropertyChanged(() => WorkOrders);
                                                                                           });
                                   }
                               });
            }
            catch (TaskCanceledException)
            {
                // Task.Run cancelled by the user.
            }
        }

        /// <summary>
        /// Callback given to every item: it raises the list, notifies the parent, then raises
        /// Required.
        /// </summary>
        private void RefreshWorkOrderList()
        {
            RaisePropertyChanged(() => WorkOrders);
            ParentNeedUpdate();
            RaisePropertyChanged(() => Required);
        }

        private void SubscribeSyncMessage()
        {
            // Subcripe with observer so can be async method
            tokenSyncEnd = _messenger.SubscribeOnMainThread<PaginatedSyncEndMessage>(OnSyncMessageReceived);
        }

        private void UnsubscribeSyncMessage()
        {
            // Repeated calls do nothing once the token has been released and nulled.
            if (tokenSyncEnd != null)
            {
                _messenger.Unsubscribe<PaginatedSyncEndMessage>(tokenSyncEnd);
                tokenSyncEnd.Dispose();
                tokenSyncEnd = null;
            }
        }

        /// <summary>
        /// Performs the same body-level rights check as the lambda in
        /// ExecuteSelectWorkOrderCommand.
        /// </summary>
        private bool IsWorkOrderBodyRightDocumentEqualOrMore()
        {
            return NewControlService.IsBodyRightDocumentEqualOrMore(RightDocumentCode.UpdateWorkOrderServices,
                                                                    WRequest.RefBody,
                                                                    RightDocumentTypes.WorkOrderBody);
        }

        /// <summary>
        /// Used as the rights check when RightPerBody is false.
        /// </summary>
        private bool IsWorkOrderControlEnabled()
        {
            return NewControlService.GetControlInfoGeneral(ControlIdentifier.WorkOrders).Enabled;
        }

        /// <summary>
        /// Adapts the awaitable handler to the void-returning callback that the messenger
        /// subscription takes.
        /// </summary>
        private async void OnSyncMessageReceived(PaginatedSyncEndMessage msg)
        {
            await SyncMessageReceive(msg);
        }

        #endregion
    }
}
