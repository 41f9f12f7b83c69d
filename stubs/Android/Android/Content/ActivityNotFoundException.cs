// Stand-in for Android.Content.ActivityNotFoundException: no activity handles an intent.
namespace Android.Content
{
    /// <summary>
    /// Thrown when no activity handles the intent being started.
    /// </summary>
    public class ActivityNotFoundException : Java.Lang.Exception
    {
        /// <summary>
        /// Creates the error.
        /// </summary>
        public ActivityNotFoundException(string message)
            : base(message)
        {
        }
    }
}
