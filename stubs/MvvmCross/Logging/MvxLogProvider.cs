// Stand-in for the MvvmCross 7 log provider: hands the MvvmCross 7 logging API on to Microsoft.Extensions.Logging.
using System;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;

namespace MvvmCross.Logging
{
    /// <summary>
    /// IMvxLogProvider over an ILoggerFactory: each log writes to the logger of the same name.
    /// </summary>
    public class MvxLogProvider : IMvxLogProvider
    {
        private readonly ILoggerFactory loggerFactory;

        /// <summary>
        /// Logs go to the factory's loggers; without a factory they are dropped.
        /// </summary>
        public MvxLogProvider(ILoggerFactory loggerFactory = null)
        {
            this.loggerFactory = loggerFactory ?? NullLoggerFactory.Instance;
        }

        /// <inheritdoc />
        public IMvxLog GetLogFor<T>()
        {
            return GetLogFor(typeof(T));
        }

        /// <inheritdoc />
        public IMvxLog GetLogFor(Type type)
        {
            return GetLogFor(type.FullName);
        }

        /// <inheritdoc />
        public IMvxLog GetLogFor(string name)
        {
            return new MvxLoggerLog(loggerFactory.CreateLogger(name));
        }
    }
}
