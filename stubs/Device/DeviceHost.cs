// Stand-in for the Android device that runs the app: it launches the app as the launcher does (the application,
// then the MainLauncher activity, on the device's UI thread), keeps the app's data in one folder, runs the user's
// touches one at a time on the UI thread and shows the screen once the app is idle. Used by Program (stdin) and
// by tests (in-process).
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.Metrics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Linq;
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
        private static readonly TimeSpan TickWork = TimeSpan.FromMilliseconds(100);
        private static readonly TimeSpan SoonDelay = TimeSpan.FromSeconds(2);
        private const BindingFlags Private = BindingFlags.Instance | BindingFlags.NonPublic;
        private static readonly Type TimerQueue = typeof(Timer).Assembly.GetType("System.Threading.TimerQueue");
        private static readonly PropertyInfo TimerQueues = TimerQueue.GetProperty("Instances", BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public);
        private static readonly FieldInfo TaskContinuation = typeof(Task).GetField("m_continuationObject", Private);
        private static readonly PropertyInfo TimerLock = TimerQueue.GetProperty("SharedLock", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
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
        private HashSet<string> backgroundDelays = new HashSet<string>();
        private Touches touches;
        private ScreenReader reader;

        /// <summary>
        /// The folder of the app's data (database, settings, downloaded files).
        /// </summary>
        public string DataFolder { get; private set; }

        /// <summary>
        /// The package the app is installed under: its manifest's, unless set before Start (e.g. "com.dimomaint.om" for
        /// the edition of another back-office product).
        /// </summary>
        public string PackageName { get; set; }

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
            // Delays the process awaits over and over before the app runs (e.g. a test host polling its parent).
            backgroundDelays = new HashSet<string>();
            for (int i = 0; i < 25; i++, Thread.Sleep(10))
                backgroundDelays.UnionWith(DueDelays());
            DataFolder = Path.GetFullPath(dataFolder ?? DefaultDataFolder);
            Directory.CreateDirectory(DataFolder);
            AppHost.DataFolder = DataFolder;
            // The app keeps its database in the user's application-data folder (XDG folders on this system).
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", DataFolder);
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", DataFolder);
            string resources = Path.Combine(AppContext.BaseDirectory, "AppResources");
            PackageName = PackageName ?? XDocument.Load(Path.Combine(resources, "AndroidManifest.xml")).Root.Attribute("package").Value;
            AppHost.PackageName = PackageName;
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
                if (ran > 0 && !Ticked())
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
        /// before the app started (but for the short work of a ticking timer), no HTTP request was under way and no
        /// one-shot timer (an awaited delay) was due within the next seconds.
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
                if (((BusyWorkers() > otherWorkers || ThreadPool.PendingWorkItemCount > 0 || (uiStart != 0 && now - uiStart > Stopwatch.Frequency / 200)) && !Ticked())
                    || Interlocked.Read(ref activeRequests) > 0 || DueDelays().Except(backgroundDelays).Any())
                    quietSince = now;
                quietSince = Math.Max(quietSince, Interlocked.Read(ref lastUiWork));
                if (now - quietSince >= Quiet.TotalSeconds * Stopwatch.Frequency)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// The one-shot timers of the process that fire within SoonDelay (e.g. the app awaits Task.Delay before
        /// showing a dialog), each named by what it resumes; periodic timers and long waits don't count. The runtime
        /// keeps its timers to itself: the device reads its timer queues.
        /// </summary>
        private static List<string> DueDelays()
        {
            List<string> due = new List<string>();
            long now = Environment.TickCount64;
            foreach (object queue in (Array)TimerQueues.GetValue(null))
            {
                lock ((Lock)TimerLock.GetValue(queue))
                {
                    foreach (string list in new[] { "_shortTimers", "_longTimers" })
                    {
                        for (object timer = TimerQueue.GetField(list, Private).GetValue(queue); timer != null; timer = TimerField("_next").GetValue(timer))
                        {
                            if ((uint)TimerField("_period").GetValue(timer) == uint.MaxValue
                                && (long)TimerField("_startTicks").GetValue(timer) + (uint)TimerField("_dueTime").GetValue(timer) - now <= SoonDelay.TotalMilliseconds)
                            {
                                object state = TimerField("_state").GetValue(timer);
                                object resumes = state is Task ? TaskContinuation.GetValue(state) : TimerField("_timerCallback").GetValue(timer);
                                due.Add(resumes is Delegate callback ? callback.Method.DeclaringType + "." + callback.Method.Name : resumes?.GetType().ToString());
                            }
                        }
                    }
                }
            }
            return due;
        }

        /// <summary>
        /// True right after a ticking timer of the process fired (one that repeats within a second, e.g. a running
        /// stopwatch refreshing its label): the short work it causes leaves the app idle.
        /// </summary>
        private static bool Ticked()
        {
            long now = Environment.TickCount64;
            foreach (object queue in (Array)TimerQueues.GetValue(null))
            {
                lock ((Lock)TimerLock.GetValue(queue))
                {
                    foreach (string list in new[] { "_shortTimers", "_longTimers" })
                    {
                        for (object timer = TimerQueue.GetField(list, Private).GetValue(queue); timer != null; timer = TimerField("_next").GetValue(timer))
                        {
                            uint period = (uint)TimerField("_period").GetValue(timer);
                            if (period > 0 && period <= 1000 && now - (long)TimerField("_startTicks").GetValue(timer) <= TickWork.TotalMilliseconds)
                                return true;
                        }
                    }
                }
            }
            return false;
        }

        private static FieldInfo TimerField(string name)
        {
            return TimerQueue.Assembly.GetType("System.Threading.TimerQueueTimer").GetField(name, Private);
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
