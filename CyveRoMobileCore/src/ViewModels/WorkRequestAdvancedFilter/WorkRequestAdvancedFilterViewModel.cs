/*
 * Backs the work-request filter screen by reading and changing the filter state held in the shared
 * advanced-filter service rather than keeping its own copy. The recipient toggle and the state
 * picker change that service and then raise change notifications for the properties that read from
 * it. Saving persists the filter, cancels any pending work-request sync, resets the delta-sync
 * date and requests a new sync, then closes the screen with a true result. Initialize must run
 * before the screen is used because it calls the service's Init after the base initialization.
 */
using System;
using System.Threading.Tasks;
using DMA.Common.Enums;
using CyveRo.Mobile.Core.Interfaces;
using CyveRo.Mobile.Core.Models;
using CyveRo.Mobile.Core.Sal.Scheduler;
using CyveRo.Mobile.Core.ViewModels.Common;
using CyveRo.Mobile.Core.ViewModels.WorkRequests;
using Microsoft.Extensions.Logging;
using MvvmCross.Commands;
using MvvmCross.IoC;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using CyveRo.Mobile.Core.Helpers;
using System.Linq;
using CyveRo.Mobile.Core.Sal.Scheduler.AsyncWork;

namespace CyveRo.Mobile.Core.ViewModels.WorkRequestAdvancedFilter
{
    public class WorkRequestAdvancedFilterViewModel : LifeViewModel, IMvxViewModelResult<BooleanResult>
    {
        private readonly IBackOfficeParametersService _backOfficeParametersService;
        private readonly ISchedulerService _schedulerService;
        private readonly IWorkRequestAdvancedFilterService _workRequestAdvancedFilterService;
        private readonly IDeltaSyncService<BackOfficeWorkRequest> _workRequestDeltaSyncService;
        private MvxCommand _checkFilterOnImRecipientCommand;
        private MvxAsyncCommand _editSelectedStatesCommand;
        private MvxAsyncCommand _saveSettingsSyncItemsCommand;
        /// <summary>
        /// Exposed through CloseCompletionSource so another party can set it; ViewDestroy completes
        /// it with true once the view is finishing.
        /// </summary>
        private TaskCompletionSource<object> _closeCompletionSource;

        public WorkRequestAdvancedFilterViewModel(
            ICheckAuthService checkAuthService,
            IProgressView progressView,
            IBackOfficeConfigService backOfficeConfigService,
            IMvxNavigationService navigationService,
            ILoggerProvider loggerProvider,
            IMessageDialog messDial,
            ISchedulerService schedulerService,
            ITranslationsService transService,
            IWorkRequestAdvancedFilterService workRequestAdvancedFilterService,
            IDeltaSyncService<BackOfficeWorkRequest> workRequestDeltaSyncService,
            ICultureAndGlobalizationService cultureAndGlobalizationService,
            INewControlService newControlService,
            IBackOfficeParametersService backOfficeParametersService,
            IMvxIoCProvider mvxIoCProvider)
            : base(checkAuthService, progressView, messDial, transService, backOfficeConfigService,
                navigationService,
                loggerProvider, cultureAndGlobalizationService, newControlService, mvxIoCProvider)
        {
            _schedulerService = schedulerService;
            _workRequestAdvancedFilterService = workRequestAdvancedFilterService;
            _workRequestDeltaSyncService = workRequestDeltaSyncService;
            _backOfficeParametersService = backOfficeParametersService;
            IsBusy = false;
        }

        public IMvxCommand CheckFilterOnImRecipientCommand
        {
            get
            {
                // Created on first access and then reused. FilterOnImRecipient reads straight from
                // the service and has no change event of its own, so this toggle has to raise it
                // by hand.
                _checkFilterOnImRecipientCommand = _checkFilterOnImRecipientCommand ?? new MvxCommand(() =>
                {
                    _workRequestAdvancedFilterService.ImRecipient = !_workRequestAdvancedFilterService.ImRecipient;
                    RaisePropertyChanged(() => FilterOnImRecipient);
                });
                return _checkFilterOnImRecipientCommand;
            }
        }

        public TaskCompletionSource<object> CloseCompletionSource
        {
            get => _closeCompletionSource;
            set => _closeCompletionSource = value;
        }

        public IMvxAsyncCommand EditSelectedStatesCommand
        {
            get
            {
                _editSelectedStatesCommand = _editSelectedStatesCommand ?? new MvxAsyncCommand(async () =>
                {
                    // The service's current states are passed in as the preselection, and the
                    // picker's result is awaited until that screen closes.
                    var itemSearchResult =
                        await NavigationService.Navigate<WorkRequestStateMultiSelectViewModel,
                            ItemSearchMultiResultViewModelParameters<WorkRequestState>,
                            ItemSearchViewModelMultiResult<WorkRequestState>>(
                            new ItemSearchMultiResultViewModelParameters<WorkRequestState>
                            {
                                SelectedItems = _workRequestAdvancedFilterService.States
                            });
                    // A null result leaves the stored selection as it was, but the label below is
                    // still refreshed.
                    if (itemSearchResult != null)
                    {
                        // Only the Ids of the picked items are handed to the service.
                        _workRequestAdvancedFilterService.EditSelectedStates(
                            itemSearchResult.Items.Select(c => c.Id).ToList());
                    }

                    await RaisePropertyChanged(() => SelectedStatesLabel);
                });
                return _editSelectedStatesCommand;
            }
        }

        public bool FilterOnImRecipient => _workRequestAdvancedFilterService.ImRecipient;
        public string ImTheRecipientLabel => TranslationsService.GetLabel(Label.WorkRequests_FilterOnImTheRecipientLabel);

        public IMvxAsyncCommand SaveSettingsSyncItemsCommand
        {
            get
            {
                // The parameter c is the command's cancellation token, which is checked only
                // before closing.
                _saveSettingsSyncItemsCommand = _saveSettingsSyncItemsCommand ?? new MvxAsyncCommand(async (c) =>
                {
                    // The save steps run as one delegate passed to the base helper, with the
                    // save-request label as its message.
                    await ExecuteSyncFunctionAsync(
                        TranslationsService.GetLabel(Label.Synchro_IS_Running_Save_Request),
                        async () =>
                        {
                            await _workRequestAdvancedFilterService.Save();
                            // The order matters: the filter is saved first, then any queued
                            // work-request sync is cancelled, the delta-sync date is reset, and
                            // only then is a new sync requested, so the new run is not tied to the
                            // previous delta point.
                            _schedulerService.RequestCancelSync(AsyncWorkType.WorkRequestSync, this.GetType().Name);
                            _workRequestDeltaSyncService.ResetLastSyncDate();

                            _schedulerService.RequestSync(AsyncWorkType.WorkRequestSync, null, this.GetType().Name);

                            // If the command was cancelled, the filter is still saved and the sync
                            // is still requested, but the screen stays open and no result is
                            // returned.
                            if (!c.IsCancellationRequested)
                            {
                                await NavigationService.Close(this, new BooleanResult(true));
                            }
                        });
                });
                return _saveSettingsSyncItemsCommand;
            }
        }

        public string SelectedStatesLabel => _workRequestAdvancedFilterService.GetSelectedStatesLabel();
        public string StateLabel => TranslationsService.GetLabel(Label.Global_Status_Label);

        public bool StateVisible => true;
        public string TitleViewLabel => TranslationsService.GetLabel(Label.Settings_Menu_FilterAndSort_Title);

        public string ValidateButtonLabel => TranslationsService.GetLabel(Label.Global_Validate_Label);

        protected override bool NeedCloseOnAuthDenied => true;

        public override async Task Initialize()
        {
            await base.Initialize();

            // Loads the filter state that every property and command here reads through the
            // service.
            _workRequestAdvancedFilterService.Init();
        }

        public override void ViewDestroy(bool viewFinishing)
        {
            // The completion source is set only when the view is really finishing and the task has
            // not already ended, so a view that is torn down and rebuilt leaves it pending.
            if (viewFinishing && CloseCompletionSource != null && !CloseCompletionSource.Task.IsCompleted &&
                !CloseCompletionSource.Task.IsFaulted)
            {
                CloseCompletionSource?.TrySetResult(true);
            }

            base.ViewDestroy(viewFinishing);
        }

        /// <summary>
        /// Always returns true, so it never blocks anything.
        /// </summary>
        protected bool RequiredFieldsAreOk() => true;
    }
}
