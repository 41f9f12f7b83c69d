using Android.App;
using Android.Content.PM;
using Microsoft.Identity.Client;

namespace CyveRo.Mobile.Droid.Activities
{
    /// <summary>
    ///     This class is required in order for login to work inside of the application instead of trying to
    ///     return to app from browser. Lets the app handle the return URL. MUST BE INCLUDED IN YOUR ANDROID PLATFORM
    /// </summary>
    [Activity(Label = "AdfsCallbackActivity")]
    [IntentFilter(new[] { Android.Content.Intent.ActionView },
        Categories = new[] { Android.Content.Intent.CategoryBrowsable, Android.Content.Intent.CategoryDefault },
        DataScheme = "adfsdimomaintapp",
        DataHost = "auth"
    )]
    public class AdfsCallbackActivity : BrowserTabActivity
    {

    }
}
