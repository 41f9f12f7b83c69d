// Stand-in for Java.Lang.Throwable: Java errors surface as .NET exceptions.
namespace Java.Lang
{
    /// <summary>
    /// Base of the Java errors.
    /// </summary>
    public class Throwable : System.Exception
    {
        /// <summary>
        /// Creates the error with its message.
        /// </summary>
        public Throwable(string message)
            : base(message)
        {
        }
    }
}
