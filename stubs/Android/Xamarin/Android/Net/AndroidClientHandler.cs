// Stand-in for Xamarin.Android.Net.AndroidClientHandler: the HTTP handler on Android's network stack. Here it is
// .NET's handler; its timeouts and unreachable servers fail a request as the Java stack does, with a
// SocketTimeoutException or a ConnectException.
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace Xamarin.Android.Net
{
    /// <summary>
    /// HTTP handler with connect and read timeouts.
    /// </summary>
    public class AndroidClientHandler : HttpClientHandler
    {
        /// <summary>
        /// Time allowed to connect.
        /// </summary>
        public TimeSpan ConnectTimeout { get; set; } = TimeSpan.FromSeconds(120);

        /// <summary>
        /// Time allowed to wait for the response.
        /// </summary>
        public TimeSpan ReadTimeout { get; set; } = TimeSpan.FromSeconds(100);

        /// <summary>
        /// Sends the request; when the time runs out, fails with a SocketTimeoutException inside an
        /// HttpRequestException; when the server can't be reached, with a ConnectException.
        /// </summary>
        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            using (CancellationTokenSource timeout = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken))
            {
                timeout.CancelAfter(ConnectTimeout + ReadTimeout);
                try
                {
                    return await base.SendAsync(request, timeout.Token).ConfigureAwait(false);
                }
                catch (OperationCanceledException) when (!cancellationToken.IsCancellationRequested)
                {
                    throw new HttpRequestException("timeout", new Java.Net.SocketTimeoutException("timeout"));
                }
                catch (HttpRequestException e) when (e.InnerException is System.Net.Sockets.SocketException)
                {
                    throw new Java.Net.ConnectException(e.Message);
                }
            }
        }
    }
}
