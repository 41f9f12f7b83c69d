using System;
using System.Threading.Tasks;
using Android.App;
using Android.OS;
using Android.Content;
using Android.Content.PM;

namespace CyveRo.Mobile.Droid.Activities
{
    /// <summary>
    ///     This class is required in order for login to work inside of the application 
    ///     instead of trying to return to app from browser. Lets the app handle the return URL.
    ///     MUST BE INCLUDED IN YOUR ANDROID PLATFORM
    ///     per discussion in:  https://github.com/IdentityModel/IdentityModel.OidcClient.Samples/issues/155
    /// </summary>
    [Activity(Label = "OidcCallbackActivity")]
    [IntentFilter(new[] { Intent.ActionView },
        Categories = new[] { Intent.CategoryDefault, Intent.CategoryBrowsable },
        DataScheme = "authdimomaintapp",
        DataHost = "auth"
    )]
    public class OidcCallbackActivity : Activity
    {
        // Static so sign-in code can subscribe before this activity exists; each handler receives
        // the full redirect URI as a string.
        public static event Action<string> Callbacks;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // Raised only in OnCreate, so once per launch; with no subscribers the redirect is
            // dropped.
            Callbacks?.Invoke(Intent.DataString);
        }

        protected override void OnResume()
        {
            base.OnResume();

            // Closes the activity after half a second. The delay continuation runs off the UI
            // thread, so Finish is marshalled back through RunOnUiThread.
            Task.Delay(TimeSpan.FromSeconds(.5)).ContinueWith((t) => RunOnUiThread(Finish));
        }
    }
}
