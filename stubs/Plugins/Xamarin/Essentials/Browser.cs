// Stand-in for Xamarin.Essentials' Browser: the device's browser records the pages it is asked to open.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    /// <summary>
    /// Opens web pages in the device's browser.
    /// </summary>
    public static class Browser
    {
        /// <summary>
        /// Pages opened so far, in order.
        /// </summary>
        public static List<Uri> Opened { get; } = new List<Uri>();

        /// <summary>
        /// Opens the page; the address must be an absolute URI.
        /// </summary>
        public static Task OpenAsync(string uri, BrowserLaunchMode launchMode)
        {
            if (string.IsNullOrWhiteSpace(uri))
                throw new ArgumentNullException(nameof(uri));
            lock (Opened)
            {
                Opened.Add(new Uri(uri));
            }
            return Task.CompletedTask;
        }
    }
}
