// Stand-in for MvvmCross.Logging.MvxLogExtensions (MvvmCross 7 logging API, still used by the core).
using System;

namespace MvvmCross.Logging
{
    /// <summary>
    /// Level-named shortcuts over IMvxLog.Log.
    /// </summary>
    public static class MvxLogExtensions
    {
        /// <summary>Writes a trace message built on demand.</summary>
        public static void Trace(this IMvxLog logger, Func<string> messageFunc) => logger.Log(MvxLogLevel.Trace, messageFunc);

        /// <summary>Writes a trace message.</summary>
        public static void Trace(this IMvxLog logger, string message) => logger.Log(MvxLogLevel.Trace, () => message);

        /// <summary>Writes a trace message with {0}-style parameters.</summary>
        public static void Trace(this IMvxLog logger, string message, params object[] args) => logger.Log(MvxLogLevel.Trace, () => message, null, args);

        /// <summary>Writes a trace message with its exception.</summary>
        public static void Trace(this IMvxLog logger, Exception exception, string message, params object[] args) => logger.Log(MvxLogLevel.Trace, () => message, exception, args);

        /// <summary>Writes a trace message with its exception (exception after the message).</summary>
        public static void TraceException(this IMvxLog logger, string message, Exception exception, params object[] args) => logger.Log(MvxLogLevel.Trace, () => message, exception, args);

        /// <summary>Writes a debug message built on demand.</summary>
        public static void Debug(this IMvxLog logger, Func<string> messageFunc) => logger.Log(MvxLogLevel.Debug, messageFunc);

        /// <summary>Writes a debug message.</summary>
        public static void Debug(this IMvxLog logger, string message) => logger.Log(MvxLogLevel.Debug, () => message);

        /// <summary>Writes a debug message with {0}-style parameters.</summary>
        public static void Debug(this IMvxLog logger, string message, params object[] args) => logger.Log(MvxLogLevel.Debug, () => message, null, args);

        /// <summary>Writes a debug message with its exception.</summary>
        public static void Debug(this IMvxLog logger, Exception exception, string message, params object[] args) => logger.Log(MvxLogLevel.Debug, () => message, exception, args);

        /// <summary>Writes a debug message with its exception (exception after the message).</summary>
        public static void DebugException(this IMvxLog logger, string message, Exception exception, params object[] args) => logger.Log(MvxLogLevel.Debug, () => message, exception, args);

        /// <summary>Writes a info message built on demand.</summary>
        public static void Info(this IMvxLog logger, Func<string> messageFunc) => logger.Log(MvxLogLevel.Info, messageFunc);

        /// <summary>Writes a info message.</summary>
        public static void Info(this IMvxLog logger, string message) => logger.Log(MvxLogLevel.Info, () => message);

        /// <summary>Writes a info message with {0}-style parameters.</summary>
        public static void Info(this IMvxLog logger, string message, params object[] args) => logger.Log(MvxLogLevel.Info, () => message, null, args);

        /// <summary>Writes a info message with its exception.</summary>
        public static void Info(this IMvxLog logger, Exception exception, string message, params object[] args) => logger.Log(MvxLogLevel.Info, () => message, exception, args);

        /// <summary>Writes a info message with its exception (exception after the message).</summary>
        public static void InfoException(this IMvxLog logger, string message, Exception exception, params object[] args) => logger.Log(MvxLogLevel.Info, () => message, exception, args);

        /// <summary>Writes a warn message built on demand.</summary>
        public static void Warn(this IMvxLog logger, Func<string> messageFunc) => logger.Log(MvxLogLevel.Warn, messageFunc);

        /// <summary>Writes a warn message.</summary>
        public static void Warn(this IMvxLog logger, string message) => logger.Log(MvxLogLevel.Warn, () => message);

        /// <summary>Writes a warn message with {0}-style parameters.</summary>
        public static void Warn(this IMvxLog logger, string message, params object[] args) => logger.Log(MvxLogLevel.Warn, () => message, null, args);

        /// <summary>Writes a warn message with its exception.</summary>
        public static void Warn(this IMvxLog logger, Exception exception, string message, params object[] args) => logger.Log(MvxLogLevel.Warn, () => message, exception, args);

        /// <summary>Writes a warn message with its exception (exception after the message).</summary>
        public static void WarnException(this IMvxLog logger, string message, Exception exception, params object[] args) => logger.Log(MvxLogLevel.Warn, () => message, exception, args);

        /// <summary>Writes a error message built on demand.</summary>
        public static void Error(this IMvxLog logger, Func<string> messageFunc) => logger.Log(MvxLogLevel.Error, messageFunc);

        /// <summary>Writes a error message.</summary>
        public static void Error(this IMvxLog logger, string message) => logger.Log(MvxLogLevel.Error, () => message);

        /// <summary>Writes a error message with {0}-style parameters.</summary>
        public static void Error(this IMvxLog logger, string message, params object[] args) => logger.Log(MvxLogLevel.Error, () => message, null, args);

        /// <summary>Writes a error message with its exception.</summary>
        public static void Error(this IMvxLog logger, Exception exception, string message, params object[] args) => logger.Log(MvxLogLevel.Error, () => message, exception, args);

        /// <summary>Writes a error message with its exception (exception after the message).</summary>
        public static void ErrorException(this IMvxLog logger, string message, Exception exception, params object[] args) => logger.Log(MvxLogLevel.Error, () => message, exception, args);

        /// <summary>Writes a fatal message built on demand.</summary>
        public static void Fatal(this IMvxLog logger, Func<string> messageFunc) => logger.Log(MvxLogLevel.Fatal, messageFunc);

        /// <summary>Writes a fatal message.</summary>
        public static void Fatal(this IMvxLog logger, string message) => logger.Log(MvxLogLevel.Fatal, () => message);

        /// <summary>Writes a fatal message with {0}-style parameters.</summary>
        public static void Fatal(this IMvxLog logger, string message, params object[] args) => logger.Log(MvxLogLevel.Fatal, () => message, null, args);

        /// <summary>Writes a fatal message with its exception.</summary>
        public static void Fatal(this IMvxLog logger, Exception exception, string message, params object[] args) => logger.Log(MvxLogLevel.Fatal, () => message, exception, args);

        /// <summary>Writes a fatal message with its exception (exception after the message).</summary>
        public static void FatalException(this IMvxLog logger, string message, Exception exception, params object[] args) => logger.Log(MvxLogLevel.Fatal, () => message, exception, args);
    }
}
