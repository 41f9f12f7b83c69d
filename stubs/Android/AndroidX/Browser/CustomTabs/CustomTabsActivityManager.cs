// Stand-in for the custom tabs activity manager of Xamarin's custom tabs binding: binds an activity to the
// browser's custom tabs service. The stand-in device's browser offers no such service, so there is no session.
using Android.App;

namespace AndroidX.Browser.CustomTabs
{
    /// <summary>
    /// Connects an activity to the browser's custom tabs service.
    /// </summary>
    public class CustomTabsActivityManager : Java.Lang.Object
    {
        /// <summary>
        /// A manager for the activity.
        /// </summary>
        public CustomTabsActivityManager(Activity activity)
        {
            Activity = activity;
        }

        /// <summary>
        /// The activity.
        /// </summary>
        public Activity Activity { get; }

        /// <summary>
        /// The session with the browser, or null while not connected.
        /// </summary>
        public CustomTabsSession Session { get; private set; }
    }
}
