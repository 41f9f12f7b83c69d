/*
 * Decides whether a back-office URL can be reached. For a DNS host name it first resolves the
 * host, and a failed lookup gives false. It then sends a GET through one shared HttpClient and
 * ignores the response. Any exception from the GET is turned into an error object by the error
 * service and logged. Only communication errors with subtype NOT_READY or SSL give false; any
 * other failure still counts as reachable.
 */
using CyveRo.Mobile.Core.Interfaces;
using Microsoft.Extensions.Logging;
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace CyveRo.Mobile.Shared
{
    public class BackOfficeReachability : IBackOfficeReachability
    {
        private readonly ILogger logger;
        private readonly IErrorService errorService;
        private readonly IHttpMessageHandlerFactory httpMessageHandlerFactory;
        private readonly ILogsService logsService;
        private readonly HttpClient httpClient;

        public BackOfficeReachability(IErrorService errorService, IHttpMessageHandlerFactory httpMessageHandlerFactory, ILoggerProvider loggerProvider, ILogsService logsService)
        {
            this.errorService = errorService;
            this.httpMessageHandlerFactory = httpMessageHandlerFactory;
            logger = loggerProvider.CreateLogger(GetType().Name);
            this.logsService = logsService;

            // The handler is built once with a five-second span, and every probe made by this
            // instance reuses the same client.
            var handler = this.httpMessageHandlerFactory.CreateHttpMessageHandler(TimeSpan.FromSeconds(5),true, false);
            httpClient = new HttpClient(handler);
        }

        public async Task<bool> IsServerAvailableAsync(Uri url, CancellationToken cancellationToken)
        {
            logger.LogTrace("Testing => " + url);

            var err = default(DMA.Common.Errors.IGmError);

            bool isServerHostName = url.HostNameType == UriHostNameType.Dns;

            // Test hostname
            if (isServerHostName)
            {
                try
                {
                    var response = await System.Net.Dns.GetHostEntryAsync(url.Host);

                    if (response == null)
                        return false;
                }
                catch (Exception ex)
                {
                    logger.LogError(ex, "Can't get host entry");
                    await logsService.AddLogAsync(ex.Message, ex.StackTrace);
                    return false;
                }
            }

            // The lookup above is not given the token, so cancellation is checked only here. A
            // cancelled token throws out of this method instead of returning false.
            cancellationToken.ThrowIfCancellationRequested();

            try
            {
                // Statuses such as 404 or 500 do not throw here, so err stays null and the result
                // is true.
                var response = await httpClient.GetAsync(url, cancellationToken);

                //There is no covert http error run in the connection, no need to test httpresponse
            }
            catch (Exception ex)
            {
                logger.LogError(ex, "Can't get async ");

                // A GET cancelled through this same token maps to COMM/CANCELED_BY_USER, which is
                // neither NOT_READY nor SSL, so the method still returns true.
                err = errorService.GetErrorFromServerException(ex, url, cancellationToken);
                await logsService.AddLogAsync(err);
            }

            if (err == null)
                return true;

            // Refere to errors dictionnary code
            if (err.ErrorType == DMA.Common.Errors.GmErrorType.COMM)
            {
                if (err.ErrorSubtype == DMA.Common.Errors.GmErrorSubtype.NOT_READY  // The server can't response to the request
                   || err.ErrorSubtype == DMA.Common.Errors.GmErrorSubtype.SSL)  // Ssl certificat error
                    return false;
            }

            logger.LogTrace("Exception but return true, because the host is reachable");

            // Return true because if it's ok for a request, the host is acceddible
            return true;
        }

    }
}
