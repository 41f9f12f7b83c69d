/*
 * Adapts Microsoft.Extensions.Logging calls to the single MvvmCross log given at construction. Log
 * drops LogLevel.None, maps the level through ToMvxLogLevel and hands the MvvmCross log a delegate
 * that builds the text. That text is the formatted message, followed by the exception on a new
 * line when there is one.
 */
using System;
using Microsoft.Extensions.Logging;
using MvvmCross.Logging;

namespace CyveRo.Mobile.Core.Sal.Federation.Logs
{
    /// <summary>
    /// Logger that writes to an MvvmCross log: trace and debug as debug, critical as error, the
    /// exception after the message.
    /// </summary>
    public class FederationLogger : ILogger
    {
        private readonly IMvxLog mvxLog;

        public FederationLogger(IMvxLog mvxLog)
        {
            this.mvxLog = mvxLog;
        }

        /// <summary>
        /// Scopes are not kept.
        /// </summary>
        public IDisposable BeginScope<TState>(TState state)
        {
            // Callers get no scope object; a using block over a null result is allowed in C#, so
            // nothing is disposed.
            return null;
        }

        public bool IsEnabled(LogLevel logLevel)
        {
            // Every level except None counts as enabled; this logger does no other filtering by
            // level.
            return logLevel != LogLevel.None;
        }

        public void Log<TState>(LogLevel logLevel, EventId eventId, TState state, Exception exception, Func<TState, Exception, string> formatter)
        {
            if (!IsEnabled(logLevel))
                return;

            // The formatter runs only when the delegate is invoked. With an exception, the text is
            // the message, a newline, then the exception's ToString output, stack trace included.
            mvxLog.Log(ToMvxLogLevel(logLevel), () => exception == null
                ? formatter(state, exception)
                : formatter(state, exception) + Environment.NewLine + exception);
        }

        private static MvxLogLevel ToMvxLogLevel(LogLevel logLevel)
        {
            switch (logLevel)
            {
                case LogLevel.Information:
                    return MvxLogLevel.Info;
                case LogLevel.Warning:
                    return MvxLogLevel.Warn;
                case LogLevel.Error:
                case LogLevel.Critical:
                    return MvxLogLevel.Error;
                default:
                    // Trace and Debug land here. None does too, but Log never passes it, because
                    // IsEnabled rejects it first.
                    return MvxLogLevel.Debug;
            }
        }
    }
}
