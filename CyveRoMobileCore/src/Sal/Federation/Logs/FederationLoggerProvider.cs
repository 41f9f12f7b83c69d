using Microsoft.Extensions.Logging;
using MvvmCross.Logging;

namespace CyveRo.Mobile.Core.Sal.Federation.Logs
{
    /// <summary>
    /// Logger provider of the app (the OpenID Connect client's logs among them): every logger
    /// writes to the MvvmCross log of its category, as the ADFS service does with its own logs.
    /// </summary>
    public class FederationLoggerProvider : ILoggerProvider
    {
        private readonly IMvxLogProvider mvxLogProvider;

        public FederationLoggerProvider(IMvxLogProvider mvxLogProvider)
        {
            this.mvxLogProvider = mvxLogProvider;
        }

        public ILogger CreateLogger(string categoryName)
        {
            return new FederationLogger(mvxLogProvider.GetLogFor(categoryName));
        }

        public void Dispose()
        {
        }
    }
}
