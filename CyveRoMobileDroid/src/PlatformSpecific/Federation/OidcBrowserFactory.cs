/*
 * Gives the OIDC client a Custom Tabs browser bound to whichever activity is on top when
 * GetBrowser is called, and passes through whether the flow is a logout.
 */
using CyveRo.Mobile.Core.Sal.Federation;
using IdentityModel.OidcClient.Browser;
using MvvmCross.Platforms.Android;

namespace CyveRo.Mobile.Droid.PlatformSpecific.Federation
{
    public class OidcBrowserFactory : IOidcBrowserFactory
    {
        private readonly IMvxAndroidCurrentTopActivity mvxAndroidCurrentTopActivity;

        public OidcBrowserFactory(IMvxAndroidCurrentTopActivity mvxAndroidCurrentTopActivity)
        {
            this.mvxAndroidCurrentTopActivity = mvxAndroidCurrentTopActivity;
        }

        public IBrowser GetBrowser(bool forLogout)
        {
            return new ChromeCustomTabsBrowser(mvxAndroidCurrentTopActivity.Activity, forLogout);
        }
    }
}
