// Stand-in for Javax.Net.Ssl.SSLException: a failed TLS exchange.
namespace Javax.Net.Ssl
{
    /// <summary>
    /// A TLS failure.
    /// </summary>
    public class SSLException : Java.IO.IOException
    {
        /// <summary>
        /// Creates the error with its message.
        /// </summary>
        public SSLException(string message)
            : base(message)
        {
        }
    }
}
