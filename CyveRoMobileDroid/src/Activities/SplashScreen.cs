/*
 * Launcher splash activity that sets up crash reporting once MvvmCross initialization finishes,
 * then routes the launching intent. An intent with extras is treated as a push notification and
 * reported to the notifications service according to which key it holds. Otherwise a custom-scheme
 * link is handed to the scheme navigation service, but only after OnResume has set
 * isCalledFromOnResume. Each service is resolved from the IoC container, and its step is skipped
 * when that service is not registered.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views.Animations;
using Android.Widget;
using CyveRo.Mobile.Core.Interfaces;
using Microsoft.Extensions.Logging;
using MvvmCross;
using MvvmCross.Platforms.Android.Views;
using Serilog;
using System;
using System.Threading.Tasks;

namespace CyveRo.Mobile.Droid.Activities
{
    /// <summary>
    /// Launch entry with no history and single-task mode; the intent filter lets browsable VIEW
    /// links that use the app's custom scheme start this activity.
    /// </summary>
    [Activity(Label = "GalneRix App", NoHistory = true,
        MainLauncher = true, Theme = "@style/Theme.Splash",
        LaunchMode = LaunchMode.SingleTask,
        ClearTaskOnLaunch = true,
        ScreenOrientation = ScreenOrientation.Portrait)]
    [IntentFilter(new[] { Android.Content.Intent.ActionView },
            Categories = new[] {
                Android.Content.Intent.CategoryDefault,
                Android.Content.Intent.CategoryBrowsable
                },
            DataScheme = "comgalnerixapp")]
    public class SplashScreen : MvxSplashScreenActivity
    {
        // Set in OnResume and never cleared, it gates the scheme branch so that links are routed
        // only once the activity has resumed.
        private bool isCalledFromOnResume;

        public SplashScreen()
            : base(Resource.Layout.activity_splashscreen) { }

        public override async Task InitializationComplete()
        {
            await base.InitializationComplete();

            SetupFirebaseCrashlytics();

            // Extras take priority: an intent carrying extras never reaches the scheme branch, and
            // extras without any of the five keys do nothing. Keys are tested in order, so extras
            // holding both workOrderAlertTechnician and workOrderUpdated report only the
            // technician alert.
            if (Intent != null && Intent.Extras != null)   //Firebase Cloud Messaging Intent
            {
                if (Mvx.IoCProvider.TryResolve(out INotificationsService notificationsService))
                {
                    if (Intent.Extras.ContainsKey("workOrderAlertTechnician"))
                        notificationsService.NotificationReceived(NotificationType.WorkOrderAlertTechnician);
                    else if (Intent.Extras.ContainsKey("workOrderAlertRequester"))
                        notificationsService.NotificationReceived(NotificationType.WorkOrderAlertRequester);
                    else if (Intent.Extras.ContainsKey("workRequestAlertRecipient"))
                        notificationsService.NotificationReceived(NotificationType.WorkRequestAlertRecipient);
                    else if (Intent.Extras.ContainsKey("workRequestUpdated"))
                        notificationsService.NotificationReceived(NotificationType.WorkRequestUpdated);
                    else if (Intent.Extras.ContainsKey("workOrderUpdated"))
                        notificationsService.NotificationReceived(NotificationType.WorkOrderUpdated);
                }
            }
            else if (!String.IsNullOrEmpty(Intent?.Data?.EncodedAuthority) && this.isCalledFromOnResume) //Scheme intent
            {
                // The authority names the target screen and the raw query is passed on unparsed as
                // the entity id; either may be null and the service receives it as is.
                string schemeType = Intent?.Data?.EncodedAuthority;
                // For a link whose authority is assetscreen and whose query is 42, schemeType is
                // "assetscreen" and schemeEntityId is "42".
                string schemeEntityId = Intent?.Data?.EncodedQuery;

                // Comparisons ignore case, so "assetscreen" matches AssetScreen; the four names are
                // the screens the scheme service can open.
                if (schemeType != null
                    && (schemeType.Equals(SchemeForNavigation.AssetScreen.ToString(), StringComparison.OrdinalIgnoreCase)
                    || schemeType.Equals(SchemeForNavigation.CreateWorkRequestFromAsset.ToString(), StringComparison.OrdinalIgnoreCase)
                    || schemeType.Equals(SchemeForNavigation.CreateWorkOrderFromAsset.ToString(), StringComparison.OrdinalIgnoreCase)
                    || schemeType.Equals(SchemeForNavigation.MeterInputScreen.ToString(), StringComparison.OrdinalIgnoreCase)))
                {
                    // Returning here skips the log below; if the navigation service is not
                    // registered, a recognized type falls through and is logged as not valid.
                    if (Mvx.IoCProvider.TryResolve(out INavigationFromSchemeService navScheme))
                    {
                        await navScheme.RequestNavigation(schemeType, schemeEntityId);
                        return;
                    }
                }
                // An empty type, or "home" in any letter case, is not logged.
                if (!String.IsNullOrEmpty(schemeType) && !schemeType.Equals("home", StringComparison.OrdinalIgnoreCase))
                {
                    this.Log($"Scheme not valid - Object type : '{schemeType}'. Object Id : '{schemeEntityId}'.");
                }
            }
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
        }

        // The flag is set before base.OnResume, so it is already true for anything the base call
        // sets in motion.
        protected override void OnResume()
        {
            isCalledFromOnResume = true;
            base.OnResume();

            ImageView imageViewSplashScreen = FindViewById<ImageView>(Resource.Id.imageViewSplashScreen);
            Animation animation = AnimationUtils.LoadAnimation(this, Resource.Animation.zoom_forward_in);
            imageViewSplashScreen.StartAnimation(animation);
        }

        // Writes at trace level, drops empty messages and does nothing when no ILogger is
        // registered; the type is fully qualified because the Serilog namespace also declares an
        // ILogger.
        private void Log(string log)
        {
            if (!String.IsNullOrEmpty(log)
                    && Mvx.IoCProvider.TryResolve(out Microsoft.Extensions.Logging.ILogger logger))
            {
                logger.LogTrace(log);
            }
        }

        // The context is set before SetupFirebaseCrashlytics is called on the service.
        private void SetupFirebaseCrashlytics()
        {
            if (Mvx.IoCProvider.TryResolve(out ICrashlyticsService crashlyticsService))
            {
                crashlyticsService.SetContext(this);
                crashlyticsService.SetupFirebaseCrashlytics();
            }
        }
    }
}
