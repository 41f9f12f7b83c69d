// Stand-in for Java.Net.ConnectException (a network failure of the Java network stack).
namespace Java.Net
{
    /// <summary>
    /// A network failure.
    /// </summary>
    public class ConnectException : SocketException
    {
        /// <summary>
        /// Creates the error with its message.
        /// </summary>
        public ConnectException(string message)
            : base(message)
        {
        }
    }
}
