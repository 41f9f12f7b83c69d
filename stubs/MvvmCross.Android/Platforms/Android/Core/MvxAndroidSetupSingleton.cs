// Stand-in for MvvmCross.Platforms.Android.Core.MvxAndroidSetupSingleton (MvvmCross Android platform): runs the
// app's setup once per process and tells the waiting screen when it is done.
using System;
using System.Runtime.ExceptionServices;
using System.Threading.Tasks;
using Android.Content;
using Android.OS;
using Microsoft.Extensions.Logging;
using MvvmCross.Base;
using MvvmCross.Core;

namespace MvvmCross.Platforms.Android.Core
{
    /// <summary>
    /// The setup of the process: the application registers the setup type, the first screen starts it.
    /// The primary step runs at once on the calling (main) thread, the secondary step on a worker; then the
    /// monitor (the splash screen) is told on the main thread.
    /// </summary>
    public class MvxAndroidSetupSingleton
    {
        private static readonly object LockObject = new object();
        private static Func<MvxAndroidSetup> setupFactory;
        private static MvxAndroidSetupSingleton instance;

        private readonly MvxAndroidSetup setup;
        private TaskCompletionSource<bool> initialized;
        private IMvxSetupMonitor currentMonitor;
        private Action pendingSecondary;

        private MvxAndroidSetupSingleton(MvxAndroidSetup setup)
        {
            this.setup = setup;
        }

        /// <summary>The setup of the process.</summary>
        public MvxAndroidSetup PlatformSetup => setup;

        /// <summary>
        /// Names the setup class; called when the application object is made, so a new application (a new
        /// process) gets a new setup.
        /// </summary>
        public static void RegisterSetupType<TSetup>() where TSetup : MvxAndroidSetup, new()
        {
            lock (LockObject)
            {
                setupFactory = () => new TSetup();
                instance = null;
            }
        }

        /// <summary>The singleton, made (with its setup) on the first call.</summary>
        public static MvxAndroidSetupSingleton EnsureSingletonAvailable(Context applicationContext)
        {
            lock (LockObject)
            {
                if (instance == null)
                {
                    if (setupFactory == null)
                    {
                        throw new InvalidOperationException("No setup type registered: the application must derive from MvxAndroidApplication<TSetup, TApp>");
                    }
                    var created = setupFactory();
                    created.PlatformInitialize(applicationContext);
                    instance = new MvxAndroidSetupSingleton(created);
                }
                return instance;
            }
        }

        /// <summary>Starts the setup unless started; the monitor is told when it completes (at once when it already has).</summary>
        public virtual void InitializeAndMonitor(IMvxSetupMonitor setupMonitor)
        {
            lock (LockObject)
            {
                currentMonitor = setupMonitor;
                if (initialized != null)
                {
                    if (initialized.Task.IsCompleted)
                    {
                        currentMonitor?.InitializationComplete();
                    }
                    return;
                }
                StartSetupInitialization(true);
            }
        }

        /// <summary>The monitor no longer waits (e.g. the splash screen paused).</summary>
        public virtual void CancelMonitor(IMvxSetupMonitor setupMonitor)
        {
            lock (LockObject)
            {
                if (setupMonitor == currentMonitor)
                {
                    currentMonitor = null;
                }
            }
        }

        /// <summary>Runs the setup unless started, and waits until it is complete; throws its failure.</summary>
        public virtual void EnsureInitialized()
        {
            lock (LockObject)
            {
                if (initialized == null)
                {
                    StartSetupInitialization(false);
                }
            }
            RunSecondary();
            initialized.Task.GetAwaiter().GetResult();
        }

        // On a phone the secondary step reaches the app's registrations well after the launching screen's first
        // main-thread message (create, start, resume) has ended; started from the splash screen, it starts after
        // that message here, so that the app's lifecycle callbacks never meet a half-registered container.
        private void StartSetupInitialization(bool afterCurrentMessage)
        {
            initialized = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
            setup.InitializePrimary();
            var completion = initialized;
            pendingSecondary = () => Task.Run(async () =>
            {
                ExceptionDispatchInfo failure = null;
                try
                {
                    setup.InitializeSecondary();
                }
                catch (Exception e)
                {
                    failure = ExceptionDispatchInfo.Capture(e);
                    Mvx.IoCProvider?.Resolve<ILoggerFactory>().CreateLogger(nameof(MvxAndroidSetupSingleton)).LogError(e, "Setup failed");
                }
                IMvxSetupMonitor monitor;
                lock (LockObject)
                {
                    if (failure == null)
                    {
                        completion.SetResult(true);
                    }
                    else
                    {
                        completion.SetException(failure.SourceException);
                    }
                    monitor = currentMonitor;
                }
                if (monitor != null)
                {
                    var dispatcher = Mvx.IoCProvider.Resolve<IMvxMainThreadAsyncDispatcher>();
                    await dispatcher.ExecuteOnMainThreadAsync(() => monitor.InitializationComplete());
                }
            });
            if (afterCurrentMessage && Looper.MainLooper.IsCurrentThread)
            {
                new Handler(Looper.MainLooper).Post(RunSecondary);
            }
            else
            {
                RunSecondary();
            }
        }

        private void RunSecondary()
        {
            Action start;
            lock (LockObject)
            {
                start = pendingSecondary;
                pendingSecondary = null;
            }
            start?.Invoke();
        }
    }
}
