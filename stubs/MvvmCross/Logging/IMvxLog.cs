// Stand-in for MvvmCross.Logging.IMvxLog (MvvmCross 7 logging API, still used by the core).
using System;

namespace MvvmCross.Logging
{
    /// <summary>
    /// A named log.
    /// </summary>
    public interface IMvxLog
    {
        /// <summary>
        /// Writes the message (formatted with the parameters) at the level; with a null messageFunc
        /// it only tells whether the level is enabled.
        /// </summary>
        bool Log(MvxLogLevel logLevel, Func<string> messageFunc, Exception exception = null, params object[] formatParameters);
    }
}
