// Stand-in for MvvmCross.Logging.IMvxLogProvider (MvvmCross 7 logging API, still used by the core).
using System;

namespace MvvmCross.Logging
{
    /// <summary>
    /// Hands out named logs.
    /// </summary>
    public interface IMvxLogProvider
    {
        /// <summary>The log named after T.</summary>
        IMvxLog GetLogFor<T>();

        /// <summary>The log named after the type.</summary>
        IMvxLog GetLogFor(Type type);

        /// <summary>The log with this name.</summary>
        IMvxLog GetLogFor(string name);
    }
}
