// Stand-in for the Android device that runs the app: it launches the app as the launcher does (the application,
// then the MainLauncher activity, on the device's UI thread), keeps the app's data in one folder, runs the user's
// touches one at a time on the UI thread and shows the screen once the app is idle. Used by Program (stdin) and
// by tests (in-process).
using System;
using System.Diagnostics;
using System.Diagnostics.Metrics;
using System.IO;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Threading.Tasks;
using Android.Host;
using Android.OS;

namespace Device
{
    /// <summary>
    /// The device with the app installed: Start launches the app, Execute runs a touch command and gives the
    /// screen, Stop ends the app.
    /// </summary>
    public sealed class DeviceHost : IDisposable
    {
        private static readonly TimeSpan Quiet = TimeSpan.FromMilliseconds(300);
        private static readonly MeterListener HttpRequests = ListenToHttpRequests();
        private static long activeRequests;

        private readonly Stopwatch clock = Stopwatch.StartNew();
        private readonly object sync = new object();
        private string failures = string.Empty;
        private Thread uiThread;
        private volatile bool stopping;
        private long lastUiWork;
        private long uiWorkStart;
        private int otherWorkers;
        private Touches touches;
        private ScreenReader reader;

        /// <summary>
        /// The folder of the app's data (database, settings, downloaded files).
        /// </summary>
        public string DataFolder { get; private set; }

        /// <summary>
        /// Longest wait for the app to become idle after a command.
        /// </summary>
        public TimeSpan IdleTimeout { get; set; } = TimeSpan.FromSeconds(30);

        /// <summary>
        /// The data folder when none is given: CYVERO_DATA, else ./data under the current directory.
        /// </summary>
        public static string DefaultDataFolder
        {
            get
            {
                string folder = Environment.GetEnvironmentVariable("CYVERO_DATA");
                return string.IsNullOrEmpty(folder) ? Path.Combine(Directory.GetCurrentDirectory(), "data") : folder;
            }
        }

        /// <summary>
        /// Launches the app with its data in the folder (DefaultDataFolder when null) and gives the first screen
        /// once the app is idle; throws when the app fails to launch.
        /// </summary>
        public string Start(string dataFolder)
        {
            GC.KeepAlive(HttpRequests); // listening from before the app's first request
            // Worker threads that the process (e.g. a test runner) keeps busy before the app runs.
            otherWorkers = int.MaxValue;
            for (int i = 0; i < 5; i++, Thread.Sleep(5))
                otherWorkers = Math.Min(otherWorkers, BusyWorkers());
            DataFolder = Path.GetFullPath(dataFolder ?? DefaultDataFolder);
            Directory.CreateDirectory(DataFolder);
            AppHost.DataFolder = DataFolder;
            // The app keeps its database in the user's application-data folder (XDG folders on this system).
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", DataFolder);
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", DataFolder);
            string resources = Path.Combine(AppContext.BaseDirectory, "AppResources");
            ResourceTable.Clear();
            ResourceTable.Load(typeof(CyveRo.Mobile.Droid.Resource), Path.Combine(resources, "app"), Path.Combine(resources, "mvx"));
            reader = new ScreenReader();
            touches = new Touches(reader);
            TaskCompletionSource<bool> launched = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
            stopping = false;
            uiThread = new Thread(() => RunUiThread(launched)) { Name = "main", IsBackground = true };
            uiThread.Start();
            launched.Task.GetAwaiter().GetResult();
            return Execute("screen");
        }

        /// <summary>
        /// Runs one command line (see Touches) on the UI thread, waits until the app is idle, and gives the
        /// screen; a refused command or a crash of the app is told on the first lines.
        /// </summary>
        public string Execute(string command)
        {
            string answer = OnUiThread(() => touches.Run(command.Trim()));
            bool idle = WaitIdle();
            string screen = OnUiThread(reader.Print);
            string crashes;
            lock (sync)
            {
                crashes = failures;
                failures = string.Empty;
            }
            return crashes + (answer == null ? string.Empty : "! " + answer + Environment.NewLine)
                + (idle ? string.Empty : "! the app is still busy after " + IdleTimeout.TotalSeconds + " s" + Environment.NewLine)
                + screen;
        }

        /// <summary>
        /// Stops the app's UI thread (as the system kills the app's process).
        /// </summary>
        public void Stop()
        {
            stopping = true;
            uiThread?.Join(TimeSpan.FromSeconds(5));
            uiThread = null;
        }

        /// <inheritdoc />
        public void Dispose()
        {
            Stop();
        }

        private void RunUiThread(TaskCompletionSource<bool> launched)
        {
            try
            {
                AppHost.Launch(typeof(CyveRo.Mobile.Droid.Resource).Assembly);
                launched.SetResult(true);
            }
            catch (Exception e)
            {
                launched.SetException(e);
                return;
            }
            Looper looper = Looper.MainLooper;
            while (!stopping)
            {
                int ran;
                Interlocked.Exchange(ref uiWorkStart, clock.ElapsedTicks);
                try
                {
                    ran = looper.RunPending();
                }
                catch (Exception e)
                {
                    Report(e);
                    ran = 1;
                }
                Interlocked.Exchange(ref uiWorkStart, 0);
                if (ran > 0)
                    Interlocked.Exchange(ref lastUiWork, clock.ElapsedTicks);
                else
                    Thread.Sleep(2);
            }
        }

        private T OnUiThread<T>(Func<T> work)
        {
            T result = default;
            ExceptionDispatchInfo failure = null;
            using (ManualResetEventSlim done = new ManualResetEventSlim())
            {
                new Handler(Looper.MainLooper).Post(() =>
                {
                    try
                    {
                        result = work();
                    }
                    catch (Exception e)
                    {
                        failure = ExceptionDispatchInfo.Capture(e);
                    }
                    finally
                    {
                        done.Set();
                    }
                });
                if (!done.Wait(IdleTimeout))
                    throw new TimeoutException("The app's UI thread did not answer within " + IdleTimeout.TotalSeconds + " s.");
            }
            if (failure != null)
                Report(failure.SourceException);
            return result;
        }

        /// <summary>
        /// Waits until, for a while, the UI thread ran nothing, the pool's worker threads ran nothing more than
        /// before the app started, and no HTTP request was under way.
        /// </summary>
        private bool WaitIdle()
        {
            Stopwatch waited = Stopwatch.StartNew();
            long quietSince = clock.ElapsedTicks;
            while (waited.Elapsed < IdleTimeout)
            {
                Thread.Sleep(10);
                long now = clock.ElapsedTicks;
                long uiStart = Interlocked.Read(ref uiWorkStart);
                if (BusyWorkers() > otherWorkers || ThreadPool.PendingWorkItemCount > 0 || Interlocked.Read(ref activeRequests) > 0
                    || (uiStart != 0 && now - uiStart > Stopwatch.Frequency / 200))
                    quietSince = now;
                quietSince = Math.Max(quietSince, Interlocked.Read(ref lastUiWork));
                if (now - quietSince >= Quiet.TotalSeconds * Stopwatch.Frequency)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Worker threads of the pool that run something, but the calling thread.
        /// </summary>
        private static int BusyWorkers()
        {
            ThreadPool.GetMaxThreads(out int maxWorkers, out _);
            ThreadPool.GetAvailableThreads(out int freeWorkers, out _);
            return maxWorkers - freeWorkers - (Thread.CurrentThread.IsThreadPoolThread ? 1 : 0);
        }

        /// <summary>
        /// Counts the HTTP requests under way in the process (the app's calls to its back office).
        /// </summary>
        private static MeterListener ListenToHttpRequests()
        {
            MeterListener listener = new MeterListener();
            listener.InstrumentPublished = (instrument, l) =>
            {
                if (instrument.Meter.Name == "System.Net.Http" && instrument.Name == "http.client.active_requests")
                    l.EnableMeasurementEvents(instrument);
            };
            listener.SetMeasurementEventCallback<long>((instrument, value, tags, state) => Interlocked.Add(ref activeRequests, value));
            listener.Start();
            return listener;
        }

        private void Report(Exception e)
        {
            lock (sync)
                failures += "! the app failed: " + e.GetType().Name + ": " + e.Message + Environment.NewLine + e.StackTrace + Environment.NewLine;
        }
    }
}
