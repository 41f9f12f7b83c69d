// Part of the stand-in device: its web browser. The page the app handed to the browser (e.g. a sign-in page) loads
// and follows its redirects; a redirect to a link of another scheme opens the app's activity that takes it, as
// Android does (asking which one when several do). The browser reaches the pages of this machine (loopback) only.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using Android.Content;
using Android.Host;

namespace Device
{
    /// <summary>
    /// Runs the browser command.
    /// </summary>
    public static class DeviceBrowser
    {
        /// <summary>
        /// The command.
        /// </summary>
        public const string Help = "browser [<activity>]";

        /// <summary>
        /// Loads the page in front and follows it back to the app (to the named activity when several take its
        /// link); gives why it can't, or null.
        /// </summary>
        public static string Follow(string activityName)
        {
            Intent shown = AppHost.InBackground ? AppHost.ExternalIntents.LastOrDefault() : null;
            if (shown?.Data == null || (shown.Data.Scheme != "http" && shown.Data.Scheme != "https"))
                return "no web page is in front";
            Uri url = new Uri(shown.DataString);
            using HttpClient http = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false });
            for (int redirects = 0; redirects < 10; redirects++)
            {
                if (!url.IsLoopback)
                    return "the browser reaches the pages of this machine only, not " + url;
                using HttpResponseMessage page = http.GetAsync(url).GetAwaiter().GetResult();
                if (page.Headers.Location == null)
                    return url + " answers " + (int)page.StatusCode + " " + page.Content.ReadAsStringAsync().GetAwaiter().GetResult();
                url = new Uri(url, page.Headers.Location);
                if (url.Scheme != "http" && url.Scheme != "https")
                    return Open(url, activityName);
            }
            return "too many redirects from " + shown.DataString;
        }

        private static string Open(Uri link, string activityName)
        {
            Intent view = new Intent(Intent.ActionView, Android.Net.Uri.Parse(link.OriginalString));
            view.AddCategory(Intent.CategoryBrowsable);
            view.AddFlags(ActivityFlags.NewTask);
            IReadOnlyList<Type> takers = AppHost.ResolveActivityTypes(view);
            Type chosen = takers.Count == 1 ? takers[0] : takers.FirstOrDefault(t => t.Name == activityName);
            if (chosen == null)
                return takers.Count == 0 ? "no app opens " + link : "Android asks which opens " + link + ": browser " + string.Join(" | browser ", takers.Select(t => t.Name));
            view.ComponentType = chosen;
            AppHost.DeviceContext.StartActivity(view);
            return null;
        }
    }
}
