// Stand-in for Java.Net.SocketException (a network failure of the Java network stack).
namespace Java.Net
{
    /// <summary>
    /// A network failure.
    /// </summary>
    public class SocketException : Java.IO.IOException
    {
        /// <summary>
        /// Creates the error with its message.
        /// </summary>
        public SocketException(string message)
            : base(message)
        {
        }
    }
}
