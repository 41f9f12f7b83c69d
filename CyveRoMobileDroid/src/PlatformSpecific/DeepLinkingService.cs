/*
 * Opens another app through a custom URI scheme, and falls back to that app's store page when no
 * installed activity handles the scheme. The work runs on a thread-pool task and starts the intent
 * from the current top activity, resolved from the MvvmCross IoC container.
 */
using System;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Net;
using CyveRo.Mobile.Core.Interfaces;
using Microsoft.Extensions.Logging;
using MvvmCross;
using MvvmCross.Platforms.Android;

namespace CyveRo.Mobile.Droid.PlatformSpecific
{
    public class DeepLinkingService : IDeepLinkingService
    {
        private const string PlayStoreUri = "https://play.google.com/store/apps/details?id=";
        private const string UBleamPackageName = "com.ubleam.www.reader";
        private const string UBleamScheme = "fusion://home";

        private readonly ILogger logger;

        public DeepLinkingService(ILoggerProvider logProvider)
        {
            this.logger = logProvider.CreateLogger(this.GetType().Name);
        }

        public async Task LaunchUBleam()
        {
            await Task.Run(() => 
           { 
           
               try
               {
                var activity = Mvx.IoCProvider.Resolve<IMvxAndroidCurrentTopActivity>().Activity;

                var ubleam = Android.Net.Uri.Parse(UBleamScheme);
                var intent = new Intent(Intent.ActionView, ubleam);
                
                // ResolveActivity returns null when nothing can handle the scheme, so the store
                // page is opened with the package name appended to the store URI.
                if (intent.ResolveActivity(activity.PackageManager) != null)
                {
                    activity.StartActivity(intent);
                    
                }
                else
                {
                    activity.StartActivity(new Intent(Intent.ActionView, Android.Net.Uri.Parse($"{PlayStoreUri}{UBleamPackageName}")));

                }
               }
               catch (TaskCanceledException e)
               {
                   // Only cancellation is caught and traced; any other exception faults the task
                   // and reaches the awaiting caller.
                   logger.LogTrace(e.Message);
               }
               
               
           } );
        }
    }
}
