// Part of the MvvmCross binding stand-in: where binding problems are written (MvvmCross' binding trace).
using System;
using Microsoft.Extensions.Logging;

namespace MvvmCross.Binding
{
    /// <summary>
    /// Writes binding warnings and errors to the logger factory of the global container.
    /// </summary>
    internal static class MvxBindingLog
    {
        private static ILogger Logger
        {
            get
            {
                ILoggerFactory factory = null;
                Mvx.IoCProvider?.TryResolve(out factory);
                return factory?.CreateLogger("MvxBind");
            }
        }

        /// <summary>A binding that cannot be made or a value that cannot be moved.</summary>
        public static void Warning(string message)
        {
            Logger?.LogWarning(message);
        }

        /// <summary>An exception thrown while a binding moved a value.</summary>
        public static void Error(Exception exception, string message)
        {
            Logger?.LogError(exception, message);
        }
    }
}
