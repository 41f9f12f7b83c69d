/*
 * Opens for browsable view intents with the scheme and host given in its filter, and inherits all
 * of its handling from OidcBaseCallbackActivity.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;

namespace CyveRo.Mobile.Droid.Activities
{
    [Activity(Label = "OidcOtherCallbackActivity")]
    [IntentFilter(new[] { Intent.ActionView },
        Categories = new[] { Intent.CategoryDefault, Intent.CategoryBrowsable },
        DataScheme = "authdimomaintapp", DataHost = "auth")]
    public class OidcOtherCallbackActivity : OidcBaseCallbackActivity
    {

    }
}
