using Microsoft.Extensions.Logging;
using SQLite;
using System;

namespace CyveRo.Mobile.Shared
{
    /// <summary>
    /// Factory to create sqlite connection class
    /// </summary>
    public class GMSqliteFactory : Core.Interfaces.IGMSqliteFactory
    {
        private readonly ILogger logger;

        public GMSqliteFactory(ILoggerProvider loggerProvider)
        {
            logger = loggerProvider.CreateLogger(GetType().Name);
        }

        /// <summary>
        /// Create method to create SQLiteConnection
        /// </summary>
        /// <param name="path">Path to the sqlite database file</param>
        /// <returns>SQLiteConnection object created</returns>
        public SQLiteConnection Create(string path)
        {
            // Null throws ArgumentNullException, while empty or whitespace-only input throws
            // ArgumentException. The null check must come first to keep these two exception types
            // distinct.
            if (path == null)
            {
                throw new ArgumentNullException(nameof(path));
            }

            if (string.IsNullOrWhiteSpace(path))
            {
                throw new ArgumentException(nameof(path));
            }

            logger.LogTrace(path);

            // The connection is not tracked here, so the caller owns it and must dispose it.
            var connection = new SQLiteConnection(path);

            return connection;
        }
    }
}
