// Stand-in for the Android part of Xamarin.Essentials' Platform: its start-up and the permission results the
// activity forwards to it (they set the Essentials permission states).
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;

namespace Xamarin.Essentials
{
    /// <summary>
    /// Connects Essentials to the Android app.
    /// </summary>
    public static class Platform
    {
        /// <summary>
        /// The app's context, once initialized.
        /// </summary>
        public static Context AppContext { get; private set; }

        /// <summary>
        /// Initializes Essentials for the application.
        /// </summary>
        public static void Init(Application application)
        {
            AppContext = application;
        }

        /// <summary>
        /// Initializes Essentials for an activity.
        /// </summary>
        public static void Init(Activity activity, Bundle bundle)
        {
            AppContext = activity.ApplicationContext;
        }

        /// <summary>
        /// Takes the user's answer to a permission request.
        /// </summary>
        public static void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults)
        {
            for (int i = 0; i < permissions.Length && i < grantResults.Length; i++)
                Permissions.SetStatus(permissions[i], grantResults[i] == Permission.Granted ? PermissionStatus.Granted : PermissionStatus.Denied);
        }
    }
}
