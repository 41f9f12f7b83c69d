// Stand-in for Xamarin.Essentials' BrowserLaunchMode.
namespace Xamarin.Essentials
{
    /// <summary>
    /// Where a page is opened.
    /// </summary>
    public enum BrowserLaunchMode
    {
        /// <summary>In a browser view inside the app.</summary>
        SystemPreferred = 0,

        /// <summary>In the system browser.</summary>
        External = 1
    }
}
