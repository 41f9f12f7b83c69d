// Stand-in for Java.IO.IOException: input/output failures of the Java network stack.
namespace Java.IO
{
    /// <summary>
    /// An input/output failure.
    /// </summary>
    public class IOException : Java.Lang.Exception
    {
        /// <summary>
        /// Creates the error with its message.
        /// </summary>
        public IOException(string message)
            : base(message)
        {
        }
    }
}
