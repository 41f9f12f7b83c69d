// Part of the stand-in device: the user leaves the app (home key) and comes back to it (recent apps), and time
// passes while the phone lies on the table: the app's one-shot timers (awaited delays) come nearer by the time
// that passed, and those due fire now, as they would once that time had passed.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Threading;
using Android.Host;

namespace Device
{
    /// <summary>
    /// Runs the commands background, foreground and wait.
    /// </summary>
    public static class AppLifecycle
    {
        /// <summary>
        /// The commands.
        /// </summary>
        public const string Help = "background | foreground | wait <seconds>";

        private const BindingFlags Private = BindingFlags.Instance | BindingFlags.NonPublic;
        private static readonly Type TimerQueue = typeof(Timer).Assembly.GetType("System.Threading.TimerQueue");
        private static readonly Type QueueTimer = typeof(Timer).Assembly.GetType("System.Threading.TimerQueueTimer");

        /// <summary>
        /// Runs the command with its argument; gives why it was refused, or null.
        /// </summary>
        public static string Run(string command, string rest)
        {
            switch (command)
            {
                case "background":
                    AppHost.PressHome();
                    return null;
                case "foreground":
                    if (!AppHost.InBackground)
                        return "the app is already in front";
                    AppHost.ReturnToApp();
                    return null;
                case "wait":
                    if (!int.TryParse(rest, NumberStyles.Integer, CultureInfo.InvariantCulture, out int seconds) || seconds < 0)
                        return "wait <seconds>";
                    LetTimePass((uint)seconds * 1000);
                    return null;
                default:
                    return Help;
            }
        }

        /// <summary>
        /// Brings every one-shot timer of the process the time nearer; periodic timers keep their beat. The
        /// runtime keeps its timers to itself: the device reads its timer queues.
        /// </summary>
        private static void LetTimePass(uint milliseconds)
        {
            long now = Environment.TickCount64;
            List<(object Timer, long Left)> timers = new List<(object, long)>();
            foreach (object queue in (Array)TimerQueue.GetProperty("Instances", BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public).GetValue(null))
            {
                Lock queueLock = (Lock)TimerQueue.GetProperty("SharedLock", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(queue);
                lock (queueLock)
                {
                    foreach (string list in new[] { "_shortTimers", "_longTimers" })
                    {
                        for (object timer = TimerQueue.GetField(list, Private).GetValue(queue); timer != null; timer = QueueTimer.GetField("_next", Private).GetValue(timer))
                        {
                            if ((uint)QueueTimer.GetField("_period", Private).GetValue(timer) == uint.MaxValue)
                                timers.Add((timer, (long)QueueTimer.GetField("_startTicks", Private).GetValue(timer) + (uint)QueueTimer.GetField("_dueTime", Private).GetValue(timer) - now));
                        }
                    }
                }
            }
            MethodInfo change = QueueTimer.GetMethod("Change", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, new[] { typeof(uint), typeof(uint) });
            foreach ((object timer, long left) in timers)
                change.Invoke(timer, new object[] { (uint)Math.Max(0, left - milliseconds), uint.MaxValue });
        }
    }
}
