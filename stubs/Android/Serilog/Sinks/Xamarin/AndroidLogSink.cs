// Stand-in for Serilog.Sinks.Xamarin's Android log sink: writes log events to the device's log (logcat). The
// stand-in device's log keeps its latest lines in memory.
using System.Collections.Generic;
using System.IO;
using Serilog.Core;
using Serilog.Events;
using Serilog.Formatting;

namespace Serilog.Sinks.Xamarin
{
    /// <summary>
    /// Writes log events to the device log.
    /// </summary>
    public class AndroidLogSink : ILogEventSink
    {
        private const int Kept = 2000;
        private static readonly Queue<string> lines = new Queue<string>();
        private readonly ITextFormatter formatter;

        /// <summary>
        /// A sink writing events formatted by the formatter.
        /// </summary>
        public AndroidLogSink(ITextFormatter formatter)
        {
            this.formatter = formatter;
        }

        /// <summary>
        /// The latest lines of the device log, oldest first.
        /// </summary>
        public static IReadOnlyList<string> Lines
        {
            get
            {
                lock (lines)
                {
                    return lines.ToArray();
                }
            }
        }

        /// <summary>
        /// Writes the event to the log.
        /// </summary>
        public void Emit(LogEvent logEvent)
        {
            StringWriter writer = new StringWriter();
            formatter.Format(logEvent, writer);
            lock (lines)
            {
                lines.Enqueue(writer.ToString().TrimEnd());
                while (lines.Count > Kept)
                    lines.Dequeue();
            }
        }
    }
}
