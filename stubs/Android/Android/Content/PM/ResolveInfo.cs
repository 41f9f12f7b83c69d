// Stand-in for Android.Content.PM.ResolveInfo: an activity found for an intent.
namespace Android.Content.PM
{
    /// <summary>
    /// An activity that can handle an intent.
    /// </summary>
    public class ResolveInfo : Java.Lang.Object
    {
        /// <summary>
        /// The activity.
        /// </summary>
        public ActivityInfo ActivityInfo { get; set; }
    }
}
