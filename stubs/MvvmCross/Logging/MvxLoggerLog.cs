// Stand-in for the MvvmCross 7 log: an IMvxLog written through a Microsoft.Extensions.Logging ILogger.
using System;
using System.Globalization;
using System.Linq;
using Microsoft.Extensions.Logging;

namespace MvvmCross.Logging
{
    /// <summary>
    /// IMvxLog over an ILogger; format parameters fill {0}-style placeholders.
    /// </summary>
    public class MvxLoggerLog : IMvxLog
    {
        private readonly ILogger logger;

        /// <summary>Writes through the logger.</summary>
        public MvxLoggerLog(ILogger logger)
        {
            this.logger = logger;
        }

        /// <inheritdoc />
        public bool Log(MvxLogLevel logLevel, Func<string> messageFunc, Exception exception = null, params object[] formatParameters)
        {
            var level = ToLogLevel(logLevel);
            if (messageFunc == null || !logger.IsEnabled(level))
            {
                return logger.IsEnabled(level);
            }
            var message = Format(messageFunc(), formatParameters);
            logger.Log(level, 0, message, exception, (state, error) => state);
            return true;
        }

        private static string Format(string message, object[] formatParameters)
        {
            if (message == null || formatParameters == null || formatParameters.Length == 0)
            {
                return message;
            }
            try
            {
                return string.Format(CultureInfo.InvariantCulture, message, formatParameters);
            }
            catch (FormatException)
            {
                // A message whose placeholders do not match its parameters is still written.
                return message + " " + string.Join(", ", formatParameters.Select(p => p?.ToString()));
            }
        }

        private static LogLevel ToLogLevel(MvxLogLevel logLevel)
        {
            switch (logLevel)
            {
                case MvxLogLevel.Trace:
                    return LogLevel.Trace;
                case MvxLogLevel.Debug:
                    return LogLevel.Debug;
                case MvxLogLevel.Info:
                    return LogLevel.Information;
                case MvxLogLevel.Warn:
                    return LogLevel.Warning;
                case MvxLogLevel.Error:
                    return LogLevel.Error;
                default:
                    return LogLevel.Critical;
            }
        }
    }
}
