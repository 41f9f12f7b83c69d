// Stand-in for AndroidX.Core.App.ActivityCompat: activity helpers working on every API level.
using Android.App;
using AndroidX.Core.Content;

namespace AndroidX.Core.App
{
    /// <summary>
    /// Activity helpers.
    /// </summary>
    public class ActivityCompat : ContextCompat
    {
        /// <summary>
        /// Asks the user for permissions; the answer comes to the activity's OnRequestPermissionsResult.
        /// </summary>
        public static void RequestPermissions(Activity activity, string[] permissions, int requestCode)
        {
            activity.RequestPermissions(permissions, requestCode);
        }
    }
}
