// Stand-in for Java.Lang.Exception.
namespace Java.Lang
{
    /// <summary>
    /// Base of the recoverable Java errors.
    /// </summary>
    public class Exception : Throwable
    {
        /// <summary>
        /// Creates the error with its message.
        /// </summary>
        public Exception(string message)
            : base(message)
        {
        }
    }
}
