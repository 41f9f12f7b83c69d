// Stand-in for MSAL's Android BrowserTabActivity: the activity that gets the sign-in redirect from the browser.
// MSAL's .NET build here runs its own browser flow, so the activity has nothing to hand over and just closes.
using Android.App;
using Android.OS;

namespace Microsoft.Identity.Client
{
    /// <summary>
    /// Receives the sign-in redirect.
    /// </summary>
    public class BrowserTabActivity : Activity
    {
        /// <summary>
        /// Closes at once.
        /// </summary>
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            Finish();
        }
    }
}
