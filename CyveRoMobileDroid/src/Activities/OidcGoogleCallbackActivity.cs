/*
 * Opens for browsable view intents that use the custom scheme in its filter, and inherits all of
 * its handling from OidcBaseCallbackActivity.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;

namespace CyveRo.Mobile.Droid.Activities
{
    [Activity(Label = "OidcGoogleCallbackActivity")]
    [IntentFilter(new[] { Intent.ActionView },
        Categories = new[] { Intent.CategoryDefault, Intent.CategoryBrowsable },
        DataScheme = "auth.dimomaint.app", DataHost = "")]
    public class OidcGoogleCallbackActivity : OidcBaseCallbackActivity
    {

    }
}
