/*
 * Base view model for a work order screen that measures time spent on the order. Prepare stores
 * the navigation ids and calls InitWO, and MvvmCross runs it before Initialize. Initialize then
 * subscribes to the app background and foreground messages and runs StartAsync, which loads data,
 * builds the child view models and hooks the spent-time service. While the order is started, a 250
 * ms timer refreshes SpentTimeLabel. Leaving the view or backgrounding the app stops the timer,
 * saves or deletes the order, and announces the change if the order is dirty. The toggle command
 * starts or pauses timing through the service and asks the derived class for the new SyncWanted
 * value.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Threading.Tasks;
using System.Linq;
using DMA.Common.Enums;
using DMA.Common.Interfaces;
using CyveRo.Mobile.Core.Exceptions;
using CyveRo.Mobile.Core.Interfaces;
using CyveRo.Mobile.Core.Models;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.Logging;
using MvvmCross.ViewModels;
using MvvmCross.Plugin.Messenger;
using MvvmCross.Plugin.PictureChooser;
using CyveRo.Mobile.Core.Helpers;

namespace CyveRo.Mobile.Core.ViewModels.Common.WorkOrders
{
    public abstract class WorkOrderBaseViewModel<TChild> : ParentViewModel<TChild>, IMobileWorkOrderBaseViewModelProperties, IMvxViewModel<WorkOrderViewModelParameters, bool> where TChild : IChildViewModel
    {
        /// <summary>
        /// These Property* members forward to protected or abstract members, so code that only
        /// holds the view model through its interface can read them.
        /// </summary>
        public bool PropertyIsDirty => IsDirty();
        public bool PropertyIsStarted => IsStarted;
        public bool PropertyRequired => Required;
        public bool PropertySendWorkOrderEnabled => SendWorkOrderEnabled;
        public bool PropertyStatesContainsId(string argument) => this.StatesContainsId(argument);
        public bool PropertyWoClosureIsAllowedForActivity() => this.ClosureIsAllowedForActivity();
        public bool PropertyWoClosureIsAllowedForBodyId(string parameter) => this.ClosureIsAllowedForBodyId(parameter);

        private readonly IMvxMessenger mvxMessenger;
        /// <summary>
        /// The timer is created with callback TimerWakeup. StartTimer runs it with Change(250,
        /// 250), StopTimer calls Change(0, 0), and it is nulled after disposal so both methods skip
        /// it afterwards.
        /// </summary>
        private IGMTimer timer = null;
        private MvxSubscriptionToken tokenDidEnterBackgroundChanged;
        private MvxSubscriptionToken tokenWillEnterForegroundChanged;
        protected string assetCode = string.Empty;
        protected string assetId = string.Empty;
        protected IWorkOrderSpentTimeService SpentTimeService { get; private set; }
        protected string bodyId = string.Empty;
        /// <summary>
        /// Completed with true in ViewDestroy when the view finishes, unless the task has already
        /// completed.
        /// </summary>
        public TaskCompletionSource<Object> CloseCompletionSource { get; set; }

        protected WorkOrderBaseViewModel(ICheckAuthService checkAuthService, IProgressView progressView, IMessageDialog messDial, ITranslationsService transService, IBackOfficeConfigService backOfficeConfigService, IMvxNavigationService navigationService, IMvxLogProvider mvxLogProvider, IMvxMessenger mvxMessenger, IWorkOrderSpentTimeService spentTimeService, IGMTimerFactory timerFact, ICultureAndGlobalizationService cultureAndGlobalizationService, INewControlService newControlService) : base(checkAuthService, progressView, messDial, transService, backOfficeConfigService, navigationService, mvxLogProvider, cultureAndGlobalizationService, newControlService)
        {
            this.mvxMessenger = mvxMessenger;
            this.SpentTimeService = spentTimeService;
            // The timer exists from construction, but StartTimer must be called before it ticks at
            // 250 ms.
            this.timer = timerFact.CreateTimer(this.TimerWakeup, 0, 0);
        }

        /// <summary>
        /// The order matters: the messages are subscribed before StartAsync, and StartAsync relies
        /// on the id that Prepare passed to InitWO before LoadAsync runs.
        /// </summary>
        public override async Task Initialize()
        {
            await base.Initialize();
            this.SubscribeMessages();
            await StartAsync();
        }

        /// <summary>
        /// A null parameter, or any null member in it, becomes an empty string, so the fields and
        /// InitWO never receive null.
        /// </summary>
        public void Prepare(WorkOrderViewModelParameters parameter)
        {
            this.InitWO(parameter?.WorkOrderId ?? string.Empty);
            this.assetId = parameter?.AssetId ?? string.Empty;
            this.assetCode = parameter?.AssetCode ?? string.Empty;
            this.bodyId = parameter?.BodieId ?? string.Empty;
        }

        public abstract bool JobTasksNotCompleted { get; }
        public abstract bool PlayEnabled { get; }
        protected abstract IWorkOrderSpentTimeModel Model { get; }

        public override void ViewAppearing()
        {
            base.ViewAppearing();
            this.ViewAppearingOrWillEnterForegroundProcess();
        }

        public override void ViewDestroy(bool viewFinishing)
        {
            // Once the view finishes, message subscriptions and the timer are released before base
            // teardown; timer is nulled so StartTimer and StopTimer skip it afterwards.
            if (viewFinishing)
                this.UnsubscribeMessages();
            if (viewFinishing && timer != null)
            {
                timer.Dispose();
                timer = null;
            }

            // Task.IsCompleted is already true for a faulted task, so this only resolves a waiter
            // that is still pending.
            if (viewFinishing && CloseCompletionSource != null && !CloseCompletionSource.Task.IsCompleted && !CloseCompletionSource.Task.IsFaulted)
                CloseCompletionSource?.TrySetResult(true);

            base.ViewDestroy(viewFinishing);
        }

        /// <summary>
        /// The timer is stopped and the order saved before base teardown runs.
        /// </summary>
        public override void ViewDisappearing()
        {
            this.ViewDisappearingOrDidEnterBackgroundProcess();
            base.ViewDisappearing();
        }

        /// <summary>
        /// Load time and child creation time are each traced in milliseconds. SpentTimeChanged is
        /// hooked only after the children exist, and the timer restarts here when the order was
        /// already started before the screen opened.
        /// </summary>
        protected virtual async Task StartAsync()
        {
            //sw pour logguer le temps de chargement des infos de l'OT
            System.Diagnostics.Stopwatch sw = new Stopwatch();
            sw.Start();
            await this.LoadAsync();
            sw.Stop();
            this.MvxLog.Trace("Load async took {0}", sw.ElapsedMilliseconds);
            sw.Restart();
            this.CreateChilds();
            sw.Stop();
            this.MvxLog.Trace("CreateChilds took {0}", sw.ElapsedMilliseconds);
            SpentTimeService.SpentTimeChanged += OnSpentTimeServiceSpentTimeChanged;
            await this.RaisePropertyChanged(() => this.PlayEnabled);
            if (this.IsStarted)
                this.StartTimer();
        }

        public IMvxCommand ShowChooseActionMenuCommand
        {
            get
            {
                this.showChooseActionMenuCommand = this.showChooseActionMenuCommand ?? new MvxAsyncCommand(this.ExecuteShowChooseActionMenu);
                return this.showChooseActionMenuCommand;
            }
        }

        public IMvxCommand SpentTimeCommand
        {
            get
            {
                this.toggleSpentTimeCommand = this.toggleSpentTimeCommand ?? new MvxAsyncCommand(this.ExecuteToggleSpentTime);
                return this.toggleSpentTimeCommand;
            }
        }

        /// <summary>
        /// Without a Model this is false, so the timer is not started by StartAsync or on
        /// appearing.
        /// </summary>
        public bool IsStarted
        {
            get
            {
                return Model != null ? SpentTimeService.IsStarted(Model) : false;
            }
        }

        public bool SendWorkOrderEnabled
        {
            get
            {
                // Sending requires the order to be paused, changed, and free of any child with
                // required fields outstanding. For example, started = false, dirty = true and no
                // required child gives true.
                return !this.IsStarted && this.IsDirty() && !this.Required;
            }
        }

        public string SpentTimeLabel
        {
            get
            {
                TimeSpan spentTimeDuration = Model != null ? SpentTimeService.GetTotalDuration(Model) : default(TimeSpan);
                // TotalHours is cast to int, so hours are not wrapped at a day. For example, 1 day
                // 2 h 3 m 4 s shows as "26h:03m:04s", and a null Model shows "00h:00m:00s".
                return string.Format(CultureInfo.CurrentCulture, "{0:D2}h:{1:D2}m:{2:D2}s", (int)spentTimeDuration.TotalHours, spentTimeDuration.Minutes, spentTimeDuration.Seconds);
            }
        }

        /// <summary>
        /// True when at least one child reports Required, and false when there are no children.
        /// </summary>
        protected bool Required => this.Childs.Any(x => x.Required);

        protected void StartTimer()
        {
            if (timer != null)
            {
                // Changing the period to 250 ms starts the ticks that call TimerWakeup.
                this.timer.Change(250, 250);
                this.RaisePropertyChanged(() => IsStarted);
            }
        }

        protected void StopTimer()
        {
            if (timer != null)
            {
                this.timer.Change(0, 0);
            }
            // IsStarted is raised even when the timer is already gone, so bindings still refresh
            // after disposal.
            this.RaisePropertyChanged(() => IsStarted);
        }

        /// <summary>
        /// SyncWanted is recomputed before the service state changes, with OnPause when pausing and
        /// OnPlay when starting. Model.OldSyncWanted is passed in as the user's choice.
        /// </summary>
        private async Task ExecuteToggleSpentTime()
        {
            if (this.IsStarted)
            {
                this.Model.SyncWanted = this.ValidateSyncWantedValue(WOSyncWantedSituation.OnPause, this.Required, Model.OldSyncWanted);
                await this.SpentTimeService.StopCurrentWorkOrderAsync();
                this.StopTimer();
            }
            else
            {
                this.Model.SyncWanted = this.ValidateSyncWantedValue(WOSyncWantedSituation.OnPlay, this.Required, Model.OldSyncWanted);
                if (Model != null) await this.SpentTimeService.StartWorkOrderAsync(Model);
                // Once timing has started, SendWorkOrderEnabled evaluates to false, so the binding
                // is told to refresh.
                await this.RaisePropertyChanged(() => SendWorkOrderEnabled);
                this.StartTimer();
            }

            // Only the last child, when it is an MvxViewModel, is told to re-read SyncWanted. The
            // lock is taken on the Childs collection itself.
            lock (Childs)
            {
                var reportVM = Childs.LastOrDefault() as MvxViewModel;
                reportVM?.RaisePropertyChanged("SyncWanted");
            }
        }

        public abstract bool ValidateSyncWantedValue(WOSyncWantedSituation situation, bool isRequiredFieldsNok, bool? userCheckedValue);

        /// <summary>
        /// The service raises this event for any order, so only events whose RefWO equals this
        /// Model's Id refresh the label.
        /// </summary>
        private void OnSpentTimeServiceSpentTimeChanged(object sender, SpentTimeChangedEventArgs e)
        {
            if (e.RefWO == this.Model.Id)
                RaisePropertyChanged(() => SpentTimeLabel);
        }

        /// <summary>
        /// Rafraichit libellé temps écoulé
        /// </summary>
        private void TimerWakeup()
        {
            this.RaisePropertyChanged(() => SpentTimeLabel);
        }

        protected abstract bool ClosureIsAllowedForActivity();
        protected abstract bool ClosureIsAllowedForBodyId(string argument);
        protected abstract void CreateChilds();
        protected abstract Task ExecuteShowChooseActionMenu();
        protected abstract void InitWO(string woId);
        protected abstract bool IsDirty();
        protected abstract Task LoadAsync();
        protected abstract void SaveOrDeleteWorkOrder();
        protected abstract bool StatesContainsId(string argument);

        /// <summary>
        /// Backgrounding runs the same steps as the view disappearing, and foregrounding mirrors
        /// the view appearing.
        /// </summary>
        private void OnDidEnterBackgroundChanged(DidEnterBackgroundChanged message)
        {
            this.ViewDisappearingOrDidEnterBackgroundProcess();
        }

        private void OnWillEnterForegroundChanged(WillEnterForegroundChanged message)
        {
            this.ViewAppearingOrWillEnterForegroundProcess();
        }

        private void SubscribeMessages()
        {
            // Handlers are delivered on the main thread. The tokens are kept in fields because
            // MvvmCross messenger subscriptions are weak by default and are held only through
            // their token.
            this.tokenDidEnterBackgroundChanged = this.mvxMessenger.SubscribeOnMainThread<DidEnterBackgroundChanged>(this.OnDidEnterBackgroundChanged);
            this.tokenWillEnterForegroundChanged = this.mvxMessenger.SubscribeOnMainThread<WillEnterForegroundChanged>(this.OnWillEnterForegroundChanged);
        }

        private void UnsubscribeMessages()
        {
            // The null checks let this run more than once without unsubscribing twice.
            if (this.tokenDidEnterBackgroundChanged != null)
            {
                this.mvxMessenger.Unsubscribe<DidEnterBackgroundChanged>(this.tokenDidEnterBackgroundChanged);
                this.tokenDidEnterBackgroundChanged.Dispose();
                this.tokenDidEnterBackgroundChanged = null;
            }

            if (this.tokenWillEnterForegroundChanged != null)
            {
                this.mvxMessenger.Unsubscribe<WillEnterForegroundChanged>(this.tokenWillEnterForegroundChanged);
                this.tokenWillEnterForegroundChanged.Dispose();
                this.tokenWillEnterForegroundChanged = null;
            }
        }

        /// <summary>
        /// The timer state is resynced with the service state, since timing may have changed while
        /// the view was hidden.
        /// </summary>
        private void ViewAppearingOrWillEnterForegroundProcess()
        {
            if (this.IsStarted)
                this.StartTimer();
            else
                this.StopTimer();
        }

        /// <summary>
        /// The timer is stopped first and the SpentTimeChanged handler detached before
        /// SaveOrDeleteWorkOrder runs. IsDirty is read after the save, and WorkOrderNumberChanged
        /// is published only when it still reports true.
        /// </summary>
        private void ViewDisappearingOrDidEnterBackgroundProcess()
        {
            this.StopTimer();
            SpentTimeService.SpentTimeChanged -= OnSpentTimeServiceSpentTimeChanged;
            this.SaveOrDeleteWorkOrder();

            if (this.IsDirty())
                this.mvxMessenger.Publish<WorkOrderNumberChanged>(new WorkOrderNumberChanged(this));
        }

        private MvxAsyncCommand showChooseActionMenuCommand;
        private MvxAsyncCommand toggleSpentTimeCommand;

        /// <summary>
        /// Each child that is an MvxViewModel raises all its properties, one after another. Other
        /// children are skipped, and a null Childs does nothing.
        /// </summary>
        public async Task ChildAllPropertiesChanged()
        {
            if (this.Childs != null)
            {
                foreach (var child in this.Childs)
                {
                    if (child is MvxViewModel childVM)
                    {
                        await childVM.RaiseAllPropertiesChanged();
                    }
                }
            }

        }
    }

    /// <summary>
    /// Navigation payload that Prepare reads. Any property left null becomes an empty string there.
    /// </summary>
    public class WorkOrderViewModelParameters
    {
        public string AssetCode { get; set; }
        public string AssetId { get; set; }
        public string BodieId { get; set; }
        public string WorkOrderId { get; set; }
    }
}
