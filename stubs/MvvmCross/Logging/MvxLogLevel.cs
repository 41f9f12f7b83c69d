// Stand-in for MvvmCross.Logging.MvxLogLevel (MvvmCross 7 logging API, still used by the core).
namespace MvvmCross.Logging
{
    /// <summary>
    /// Severity of a log entry, lowest first.
    /// </summary>
    public enum MvxLogLevel
    {
        /// <summary>Most detailed tracing.</summary>
        Trace,

        /// <summary>Debugging information.</summary>
        Debug,

        /// <summary>Normal operation.</summary>
        Info,

        /// <summary>Something unexpected that the app recovers from.</summary>
        Warn,

        /// <summary>A failure of the current operation.</summary>
        Error,

        /// <summary>A failure the app cannot recover from.</summary>
        Fatal
    }
}
