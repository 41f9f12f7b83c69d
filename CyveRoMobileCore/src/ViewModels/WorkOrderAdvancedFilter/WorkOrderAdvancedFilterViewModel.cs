/*
 * Parent screen of the work-order advanced filter, which returns a bool result to its caller.
 * Initialize first loads the filter service state with Init, then creates the single general child
 * page, marks the children as loaded and raises ChildLoaded. The save command writes the filter
 * settings, cancels the work-order sync, requests an asset sync, resets the work-order delta-sync
 * date and requests a new work-order sync, then closes with true. When a finishing view is
 * destroyed, CloseCompletionSource is completed with true if it is still pending.
 */
using CyveRo.Mobile.Core.Interfaces;
using CyveRo.Mobile.Core.Models;
using CyveRo.Mobile.Core.Sal.Scheduler;
using CyveRo.Mobile.Core.Sal.Scheduler.AsyncWork;
using CyveRo.Mobile.Core.ViewModels.Common;
using CyveRo.Mobile.Core.ViewModels.Technicians;
using DMA.Common.Enums;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace CyveRo.Mobile.Core.ViewModels.WorkOrderAdvancedFilter
{
    public class WorkOrderAdvancedFilterViewModel : ParentViewModel<IWorkOrderAdvancedFilterChildViewModel>, IMvxViewModelResult<bool>
    {
        private readonly IProgressView progressView;
        private readonly ISchedulerService schedulerService;
        private readonly IWorkOrderAdvancedFilterService workOrderAdvancedFilterService;
        private readonly IDeltaSyncService<WorkOrder> woDeltaSyncService;

        private MvxAsyncCommand saveSettingsSyncItemsCommand;
        /// <summary>
        /// AreChildLoaded returns this value. It becomes true just before ChildLoaded is raised.
        /// </summary>
        private bool areChildLoaded = false;

        public WorkOrderAdvancedFilterViewModel(ICheckAuthService checkAuthService, IProgressView progressView, IBackOfficeConfigService backOfficeConfigService,
            IMvxNavigationService navigationService, IMvxLogProvider mvxLogProvider, IMessageDialog messDial,
            ISchedulerService schedulerService, ITranslationsService transService, IWorkOrderAdvancedFilterService workOrderAdvancedFilterService,
            IDeltaSyncService<WorkOrder> woDeltaSyncService, ICultureAndGlobalizationService cultureAndGlobalizationService, INewControlService newControlService)
            : base(checkAuthService, progressView, messDial, transService, backOfficeConfigService, navigationService, mvxLogProvider, cultureAndGlobalizationService, newControlService)

        {
            this.progressView = progressView;
            this.schedulerService = schedulerService;
            this.workOrderAdvancedFilterService = workOrderAdvancedFilterService;
            this.woDeltaSyncService = woDeltaSyncService;
            IsBusy = false;
        }

        public override event EventHandler ChildLoaded;
        public override bool AreChildLoaded { get => areChildLoaded; }
        public TaskCompletionSource<object> CloseCompletionSource { get; set; }

        protected override bool NeedCloseOnAuthDenied => true;

        public override async Task Initialize()
        {
            await base.Initialize();

            // Init runs before CreateChilds, so the service is initialised by the time the child
            // page exists and its getters can be read.
            workOrderAdvancedFilterService.Init();
            CreateChilds();
        }

        public override void ViewDestroy(bool viewFinishing = true)
        {
            // Completes the close source only when the view is really finishing and the task is
            // not already done. TrySetResult also returns false instead of throwing if the task
            // was completed or canceled elsewhere.
            if (viewFinishing && CloseCompletionSource != null && !CloseCompletionSource.Task.IsCompleted && !CloseCompletionSource.Task.IsFaulted)
                CloseCompletionSource?.TrySetResult(true);
            base.ViewDestroy(viewFinishing);
        }


        protected bool RequiredFieldsAreOk()
        {
            return true;
        }

        private void CreateChilds()
        {
            // Childs is locked while the child is added, which serialises this with other code
            // that locks the same collection.
            lock (Childs)
            {
                // Resolved through the IoC container so its constructor dependencies are injected.
                // It is marked Selected as the only child, wired to this parent, and given an
                // enabled, visible ViewRight.
                var woASVMGen = Mvx.IoCProvider.IoCConstruct<WorkOrderAdvancedFilterGeneralViewModel>();
                woASVMGen.Selected = true;

                woASVMGen.ParentViewModel = this;
                woASVMGen.ViewRight = new ControlInfo()
                {
                    Enabled = true,
                    Visible = true
                };

                Childs.Add(woASVMGen);
            }

            // Set after the lock is released and before the event fires, so handlers that read
            // AreChildLoaded see true.
            areChildLoaded = true;

            // Copying the event to a local keeps the null check and the invocation on the same
            // delegate, even if a handler unsubscribes in between.
            EventHandler handler = ChildLoaded;
            if (handler == null)
                return;
            handler(this, EventArgs.Empty);
        }

        public override string TitleView => String.Empty;

        public string ValidateButtonLabel => TranslationsService.GetLabel(Label.DRAWING_BUTTON_LABEL_OK);

        public IMvxAsyncCommand SaveSettingsSyncItemsCommand
            => saveSettingsSyncItemsCommand = saveSettingsSyncItemsCommand ?? new MvxAsyncCommand(ExecuteSaveSettingsSyncItemsCommand);

        private async Task ExecuteSaveSettingsSyncItemsCommand(CancellationToken cancellationToken)
        {
            // Runs inside ExecuteSyncFunctionAsync under the saving label. The settings are saved
            // before any sync request, so the requests follow the new settings.
            await ExecuteSyncFunctionAsync(TranslationsService.GetLabel(Label.SAVINGLABEL), async () =>
            {
                workOrderAdvancedFilterService.Save();
                schedulerService.RequestCancelSync(AsyncWorkType.WorkOrderSync, GetType().Name);
                schedulerService.RequestSync(AsyncWorkType.AssetSync, null, GetType().Name);

                // If cancellation is requested here, the settings stay saved and the asset sync
                // stays requested, but the delta date is not reset and the view stays open.
                if (cancellationToken.IsCancellationRequested)
                    return;

                progressView.ShowProgressView(TranslationsService.GetLabel(Label.WORK_ORDER_SYNC_IN_PROGRESS));
                // The delta-sync date is reset before the new work-order sync is requested.
                woDeltaSyncService.ResetLastSyncDate();
                schedulerService.RequestSync(AsyncWorkType.WorkOrderSync, null, GetType().Name);

                if (cancellationToken.IsCancellationRequested)
                    return;

                // Closes with true, which is the IMvxViewModelResult<bool> result.
                await NavigationService.Close(this, true);
            });
        }
    }
}
