// Stand-in for Java.Net.UnknownHostException (a network failure of the Java network stack).
namespace Java.Net
{
    /// <summary>
    /// A network failure.
    /// </summary>
    public class UnknownHostException : Java.IO.IOException
    {
        /// <summary>
        /// Creates the error with its message.
        /// </summary>
        public UnknownHostException(string message)
            : base(message)
        {
        }
    }
}
