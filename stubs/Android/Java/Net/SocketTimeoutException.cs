// Stand-in for Java.Net.SocketTimeoutException (a network failure of the Java network stack).
namespace Java.Net
{
    /// <summary>
    /// A network failure.
    /// </summary>
    public class SocketTimeoutException : Java.IO.IOException
    {
        /// <summary>
        /// Creates the error with its message.
        /// </summary>
        public SocketTimeoutException(string message)
            : base(message)
        {
        }
    }
}
