/*
 * Implements the OIDC client's browser by opening the start URL in a Chrome Custom Tab and
 * returning a task that is completed from outside. A redirect delivered through
 * OidcBaseCallbackActivity.Callbacks completes the task with the URL. When the launching activity
 * is an MvxEventSourceActivity, its next resume cancels the task instead. Whichever happens first
 * wins, because both paths use Try methods.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Net;
using AndroidX.Browser.CustomTabs;
using CyveRo.Mobile.Droid.Activities;
using CyveRo.Mobile.Core.Sal.Federation;
using IdentityModel.OidcClient.Browser;
using MvvmCross.Platforms.Android.Views.Base;
using System;
using System.Threading;
using System.Threading.Tasks;
using MvvmCross.Platforms.Android;

namespace CyveRo.Mobile.Droid.PlatformSpecific.Federation
{
    public class ChromeCustomTabsBrowser : IBrowser
    {
        private readonly Activity context;
        private readonly bool forLogout;
        /// <summary>
        /// Created once per browser instance on the launching activity. Its Session is handed to
        /// the intent builder.
        /// </summary>
        private readonly CustomTabsActivityManager manager;

        public ChromeCustomTabsBrowser(Activity context) : this(context, false)
        {
        }

        public ChromeCustomTabsBrowser(Activity context, bool forLogout)
        {
            this.context = context;
            this.manager = new CustomTabsActivityManager(this.context);
            this.forLogout = forLogout;
        }

        public Task<BrowserResult> InvokeAsync(BrowserOptions options, CancellationToken cancellationToken)
        {
            var tcs = new TaskCompletionSource<BrowserResult>();
            var builder = new CustomTabsIntent.Builder(manager.Session);
            builder.SetToolbarColor(Color.Argb(255, 52, 152, 219));
            builder.SetShowTitle(true);
            builder.EnableUrlBarHiding();
            var customTabsIntent = builder.Build();
            // NoHistory keeps the tab out of the activity back stack once the user leaves it.
            customTabsIntent.Intent.AddFlags(ActivityFlags.NoHistory);

            if (context is MvxEventSourceActivity activity)
            {
                EventHandler? resumeCallback = null;
                resumeCallback = (_, __) =>
                {
                    // Each handler removes itself on its first call, so a later resume or redirect
                    // belonging to another flow does not touch this finished task.
                    activity.ResumeCalled -= resumeCallback;
                    tcs.TrySetCanceled();
                };

                // there is a bug in custom tabs, that does not fire the OnActivityResult on the
                // callback activity when the customtabs activity is swiped away - tested on Xamarin 11.1.0.1
                // this workaround works flawlessly, but sadly this also forbid you to open other MvxEventSourceActivity in the app
                activity.ResumeCalled += resumeCallback;
            }

            // For logout no redirect is listened for, so in this code the task ends only when the
            // resume handler cancels it.
            if (!forLogout)
            {
                Action<string>? callback = null;
                callback = url =>
                {
                    OidcBaseCallbackActivity.Callbacks -= callback;
                    tcs.TrySetResult(new BrowserResult { Response = url });
                };
                OidcBaseCallbackActivity.Callbacks += callback;
            }

            customTabsIntent.LaunchUrl(context, Android.Net.Uri.Parse(options.StartUrl));

            return tcs.Task;
        }
    }
}
