// Stand-in for AndroidX.Browser.CustomTabs.CustomTabsIntent: opens a page in the browser as a tab over the app.
using Android.Content;

namespace AndroidX.Browser.CustomTabs
{
    /// <summary>
    /// An intent showing a page in a browser tab.
    /// </summary>
    public class CustomTabsIntent : Java.Lang.Object
    {
        private CustomTabsIntent(Intent intent)
        {
            Intent = intent;
        }

        /// <summary>
        /// The intent that opens the browser.
        /// </summary>
        public Intent Intent { get; }

        /// <summary>
        /// Opens the page.
        /// </summary>
        public void LaunchUrl(Context context, Android.Net.Uri url)
        {
            Intent.Data = url;
            context.StartActivity(Intent);
        }

        /// <summary>
        /// Builds custom tabs intents.
        /// </summary>
        public class Builder : Java.Lang.Object
        {
            private readonly Intent intent = new Intent(Intent.ActionView);

            /// <summary>
            /// A builder for the session (or none).
            /// </summary>
            public Builder(CustomTabsSession session)
            {
            }

            /// <summary>
            /// Colour of the tab's toolbar (ARGB).
            /// </summary>
            public int ToolbarColor { get; private set; }

            /// <summary>
            /// Whether the page title shows.
            /// </summary>
            public bool ShowTitle { get; private set; }

            /// <summary>
            /// Whether the address bar hides when scrolling.
            /// </summary>
            public bool UrlBarHiding { get; private set; }

            /// <summary>
            /// Sets the toolbar colour.
            /// </summary>
            public Builder SetToolbarColor(int color)
            {
                ToolbarColor = color;
                return this;
            }

            /// <summary>
            /// Shows the page title, or not.
            /// </summary>
            public Builder SetShowTitle(bool showTitle)
            {
                ShowTitle = showTitle;
                return this;
            }

            /// <summary>
            /// Hides the address bar when scrolling.
            /// </summary>
            public Builder EnableUrlBarHiding()
            {
                UrlBarHiding = true;
                return this;
            }

            /// <summary>
            /// Makes the intent.
            /// </summary>
            public CustomTabsIntent Build()
            {
                return new CustomTabsIntent(intent);
            }
        }
    }
}
