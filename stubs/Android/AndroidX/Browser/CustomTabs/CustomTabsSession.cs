// Stand-in for AndroidX.Browser.CustomTabs.CustomTabsSession: a connection to the browser's custom tabs service.
namespace AndroidX.Browser.CustomTabs
{
    /// <summary>
    /// A session with the browser.
    /// </summary>
    public class CustomTabsSession : Java.Lang.Object
    {
    }
}
