using System;
using System.Reflection;
using System.Threading.Tasks;
using CyveRo.Mobile.Core.Exceptions;
using CyveRo.Mobile.Core.Helpers;
using CyveRo.Mobile.Core.Interfaces;
using DMA.Common.Enums;
using Microsoft.Extensions.Logging;
using MvvmCross;
using MvvmCross.Base;
using MvvmCross.IoC;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;

namespace CyveRo.Mobile.Core.ViewModels.Common
{
    /// <summary>
    /// Base of every screen view model: holds the services all screens use (translations,
    /// dialogs, progress, configuration, controls), the busy flag and the progress counters that
    /// sync messages drive, and runs long work under a progress message with the app's error
    /// handling (an expired authentication is handed to the authentication check, any other error
    /// is shown).
    /// </summary>
    public abstract class BaseViewModel : MvxNavigationViewModel, IDisposable
    {
        private readonly ICheckAuthService checkAuthService;
        private readonly ILoggerProvider loggerProvider;
        private bool isBusy;
        private ILogger logger;
        private int progressMax;
        private int progressValue;

        /// <summary>
        /// Subscriptions to the scheduler's messages, kept so that the screen can unsubscribe.
        /// </summary>
        protected MvxSubscriptionToken tokenNotAddedToSchedulerQueueMessage;
        protected MvxSubscriptionToken tokenSyncEnd;
        protected MvxSubscriptionToken tokenSyncProgress;
        protected MvxSubscriptionToken tokenSyncStart;

        protected BaseViewModel(
            ICheckAuthService checkAuthService,
            IProgressView progressView,
            IMessageDialog messDial,
            ITranslationsService transService,
            IBackOfficeConfigService backOfficeConfigService,
            IMvxNavigationService navigationService,
            IMvxLogProvider mvxLogProvider,
            ICultureAndGlobalizationService cultureAndGlobalizationService,
            INewControlService newControlService)
            : base(mvxLogProvider, navigationService)
        {
            this.checkAuthService = checkAuthService;
            ProgressView = progressView;
            MessageDialog = messDial;
            TranslationsService = transService;
            BackOfficeConfigService = backOfficeConfigService;
            CultureAndGlobalizationService = cultureAndGlobalizationService;
            NewControlService = newControlService;
            MvxLog = mvxLogProvider.GetLogFor(GetType().Name);
            mvxIoCProvider = Mvx.IoCProvider;
        }

        /// <summary>
        /// Form of the screens that log through Microsoft.Extensions.Logging and build their
        /// children through the given container.
        /// </summary>
        protected BaseViewModel(
            ICheckAuthService checkAuthService,
            IProgressView progressView,
            IMessageDialog messDial,
            ITranslationsService transService,
            IBackOfficeConfigService backOfficeConfigService,
            IMvxNavigationService navigationService,
            ILoggerProvider loggerProvider,
            ICultureAndGlobalizationService cultureAndGlobalizationService,
            INewControlService newControlService,
            IMvxIoCProvider mvxIoCProvider)
            : this(checkAuthService, progressView, messDial, transService, backOfficeConfigService, navigationService,
                  mvxIoCProvider.Resolve<IMvxLogProvider>(), cultureAndGlobalizationService, newControlService)
        {
            this.loggerProvider = loggerProvider;
            this.mvxIoCProvider = mvxIoCProvider;
        }

        protected IBackOfficeConfigService BackOfficeConfigService { get; }

        protected ICultureAndGlobalizationService CultureAndGlobalizationService { get; }

        /// <summary>
        /// True while the screen runs a long operation; commands check it to refuse a second run.
        /// </summary>
        public bool IsBusy
        {
            get => isBusy;
            set
            {
                isBusy = value;
                RaisePropertyChanged(() => IsBusy);
            }
        }

        protected IMessageDialog MessageDialog { get; }

        protected INewControlService NewControlService { get; }

        /// <summary>
        /// Share of the running sync already done, from 0 to 100; 0 when no sync reports a size.
        /// </summary>
        public int PercentProgress => ProgressMax <= 0 ? 0 : Math.Min(100, ProgressValue * 100 / ProgressMax);

        /// <summary>
        /// Number of steps of the running sync.
        /// </summary>
        public int ProgressMax
        {
            get => progressMax;
            set
            {
                progressMax = value;
                RaisePropertyChanged(() => ProgressMax);
                RaisePropertyChanged(() => PercentProgress);
            }
        }

        /// <summary>
        /// Number of steps of the running sync already done.
        /// </summary>
        public int ProgressValue
        {
            get => progressValue;
            set
            {
                progressValue = value;
                RaisePropertyChanged(() => ProgressValue);
                RaisePropertyChanged(() => PercentProgress);
            }
        }

        protected IProgressView ProgressView { get; }

        protected ITranslationsService TranslationsService { get; }

        /// <summary>
        /// Whether the back office is checked each time the screen appears. Document screens that
        /// would close on a refused authentication turn it off.
        /// </summary>
        protected virtual bool CheckConnectionAuto => true;

        /// <summary>
        /// Log through Microsoft.Extensions.Logging, named after the screen.
        /// </summary>
        protected ILogger Logger => logger ?? (logger = (loggerProvider ?? mvxIoCProvider.Resolve<ILoggerProvider>()).CreateLogger(GetType().FullName));

        /// <summary>
        /// The container the screen builds its children with.
        /// </summary>
        protected IMvxIoCProvider mvxIoCProvider { get; }

        protected IMvxLog MvxLog { get; }

        /// <summary>
        /// Whether the screen closes when the back office refuses the user's authentication.
        /// </summary>
        protected virtual bool NeedCloseOnAuthDenied => false;

        /// <summary>
        /// Finds a back office that answers (the current configuration first, then the others) and
        /// checks that it suits this version of the app. Returns false, without a message, when
        /// none answers; a refused authentication is handed to the authentication check.
        /// </summary>
        public async Task<bool> CheckConnection()
        {
            try
            {
                await BackOfficeConfigService.ChooseConfigAutoAsync();
                return true;
            }
            catch (GMException ex)
            {
                MvxLog.Trace("CheckConnection: {0}", ex.GetDisplaybleMessage());
                await checkAuthService.CheckIsAuthenticationDenied(this, ex, NeedCloseOnAuthDenied);
                return false;
            }
        }

        /// <summary>
        /// Releases what the screen holds.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Runs toExec while the progress view shows progressMessage and the screen is busy. An
        /// error is not passed on: an expired authentication goes to the authentication check, any
        /// other error is logged and shown to the user; a cancellation is ignored.
        /// </summary>
        public async Task ExecuteSyncFunctionAsync(string progressMessage, Func<Task> toExec)
        {
            IsBusy = true;
            ProgressView.ShowProgressView(progressMessage);
            Exception error = null;
            try
            {
                await toExec();
            }
            catch (Exception ex)
            {
                error = ex;
            }
            finally
            {
                ProgressView.HideAllProgressViews();
                IsBusy = false;
            }

            if (error is GMException gmException)
            {
                if (!await checkAuthService.CheckIsAuthenticationDenied(this, gmException, NeedCloseOnAuthDenied))
                {
                    MessageDialog.SendMessage(gmException.GetDisplaybleMessage(), TranslationsService.GetLabel(Label.Error));
                }
            }
            else if (error is OperationCanceledException)
            {
                MvxLog.Trace("{0} canceled", progressMessage);
            }
            else if (error != null)
            {
                MvxLog.Error(error.ToString());
                MessageDialog.SendMessage(error.Message, TranslationsService.GetLabel(Label.Error));
            }
        }

        /// <summary>
        /// Checks the back office once the view is shown, when the screen asks for it.
        /// </summary>
        public override void ViewAppeared()
        {
            base.ViewAppeared();
            if (CheckConnectionAuto)
            {
                _ = CheckConnection();
            }
        }

        /// <summary>
        /// Releases what a screen holds; subclasses add their own resources.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
        }

        /// <summary>
        /// The injected main-thread dispatcher, or the container's.
        /// </summary>
        protected IMvxMainThreadAsyncDispatcher GetAsyncDispatcher()
        {
            return AsyncDispatcher ?? mvxIoCProvider.Resolve<IMvxMainThreadAsyncDispatcher>();
        }

        /// <summary>
        /// The screen named by the [AppScreen] attribute of the view model's class, General when
        /// it has none.
        /// </summary>
        protected AppScreen GetScreenAttribute()
        {
            AppScreenAttribute attribute = GetType().GetCustomAttribute<AppScreenAttribute>();
            return attribute?.AppScreenCode ?? AppScreen.General;
        }
    }
}
