using Android.App;
using Android.OS;
using Android.Runtime;
using CyveRo.Mobile.Core;
using CyveRo.Mobile.Core.Helpers;
using CyveRo.Mobile.Core.Sal.Scheduler;
using MvvmCross;
using MvvmCross.Plugin.Messenger;
using MvvmCross.Platforms.Android.Views;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace CyveRo.Mobile.Droid
{
    /// <summary>
    /// Application for JALSARIO-GMAO-Mobile
    /// </summary>
    [Application(Theme = "@style/Theme.Theme01")]
    public class CyveRoMobileApplication : MvxAndroidApplication<Setup, App>, Application.IActivityLifecycleCallbacks
    {
        /// <summary>
        /// Started minus stopped activities. When it reaches 0, no activity is visible and the app
        /// is treated as being in the background.
        /// </summary>
        private int activityInstances;
        private CancellationTokenSource? cancellationTokenSource;
        /// <summary>
        /// Remembers whether the last stop came from a configuration change such as a rotation. The
        /// start that follows is then not taken as a return to the foreground.
        /// </summary>
        private bool isActivityChangingConfigurations;

        public CyveRoMobileApplication(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public void OnActivityCreated(Activity activity, Bundle? savedInstanceState) { }

        public void OnActivityDestroyed(Activity activity) { }
        public void OnActivityPaused(Activity activity) { }
        public void OnActivityResumed(Activity activity) { }
        public void OnActivitySaveInstanceState(Activity activity, Bundle outState) { }
        public void OnActivityStarted(Activity activity)
        {
            // Cancels any pending pause. The scheduler is restarted only if it had actually been
            // paused.
            if (++activityInstances == 1 && !isActivityChangingConfigurations)
            {
                // App enters foreground => cancel the task
                cancellationTokenSource?.Cancel();
                if (Mvx.IoCProvider.TryResolve<IMvxMessenger>(out var messenger))
                    messenger.Publish(new WillEnterForegroundChanged(this));

                // App enters foreground => call restart scheduler
                if (Mvx.IoCProvider.TryResolve<ISchedulerService>(out var schedulerService) && schedulerService.RunningState == SchedulerRunningState.PausedBySystem)
                {
                    schedulerService.RestartScheduler();
                }
            }
        }

        public void OnActivityStopped(Activity activity)
        {
            // Read before the decrement, so a rotation that briefly drops the count to 0 does not
            // start a pause.
            isActivityChangingConfigurations = activity.IsChangingConfigurations;

            if (--activityInstances == 0 && !isActivityChangingConfigurations)
            {
                if (Mvx.IoCProvider.TryResolve<IMvxMessenger>(out var messenger))
                    messenger.Publish(new DidEnterBackgroundChanged(this));
                if (Mvx.IoCProvider.TryResolve<ISchedulerService>(out var schedulerService) && schedulerService.RunningState == SchedulerRunningState.Running)
                {
                    // App enters background => start the task
                    cancellationTokenSource = new CancellationTokenSource();
                    // Fire-and-forget. Errors other than cancellation are not observed here.
                    _ = Task.Run(() => TryPauseScheduler(schedulerService, cancellationTokenSource.Token));
                }
            }
        }

        public override void OnCreate()
        {
            base.OnCreate();

            RegisterActivityLifecycleCallbacks(this);
        }

        #region Background mechanismus


        /// <summary>
        /// Pauses the scheduler when the app is still in background after 20s
        /// </summary>
        /// <param name="schedulerService">Scheduler service to pause</param>
        /// <param name="cancellationToken">Cancelled when the app enters foreground</param>
        private async Task TryPauseScheduler(ISchedulerService schedulerService, CancellationToken cancellationToken)
        {
            try
            {
                // 20000 ms gives a 20-second grace period. Returning to the foreground within it
                // cancels the delay, and no pause happens.
                await Task.Delay(NumericHelper.DelayBeforeStopScheduler, cancellationToken);

                // App is still in background and the periodic task is not cancelled
                if (schedulerService.RunningState == SchedulerRunningState.Running && !cancellationToken.IsCancellationRequested)
                {
                    await schedulerService.PauseScheduler(false);
                }
            }
            catch (TaskCanceledException)
            {
                // App is in foreground and cancellation called
                // We don't need to log that the exception or any other
                // We just need to catch it so it doesn't become an unhandled exception
            }
        }


        #endregion
    }
}
