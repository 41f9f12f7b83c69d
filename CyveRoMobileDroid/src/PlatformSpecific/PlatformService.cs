/*
 * Supplies the Android values of the shared platform service. These are no store link, a check of
 * which package installed the app, and the address of the update package, built from ProductName
 * and the target version.
 */
using Android.Content.PM;
using CyveRo.Mobile.Core.Interfaces;
using Microsoft.Extensions.Logging;
using MvvmCross;
using MvvmCross.Base;
using MvvmCross.Platforms.Android;
using System;
using System.Net.NetworkInformation;

namespace CyveRo.Mobile.Droid.PlatformSpecific
{
    public class PlatformService : PlatformServiceBase
    {
        #region Propertie
        public bool IsAndroidPlatform { get; set; } = true;

        /// <summary>
        /// Product whose update package PackageUpdateUrl points at.
        /// </summary>
        public string ProductName { get; set; }

        /// <summary>
        /// The target version as the update URL carries it.
        /// </summary>
        public string TargetVersionForUrl => TargetVersion;
        #endregion

        #region Methods

        public override Uri AppStoreDmaUrl()
        {
            // Returns null, so no store URL is offered on Android.
            return null;
        }

        /// <summary>
        /// Reads the installer package name of the current top activity's package and compares it
        /// with the store installer's name. A null installer name gives false.
        /// </summary>
        public bool IsAndroidInstalledFromPlayStore()
        {
            IMvxAndroidCurrentTopActivity currentActivity = Mvx.IoCProvider.Resolve<IMvxAndroidCurrentTopActivity>();
            Android.App.Activity activity = currentActivity.Activity;

            String installSource = activity.PackageManager
                .GetInstallerPackageName(activity.PackageName);
            
            bool isFromPlayStore = installSource != null && installSource.Equals("com.android.vending");
            return isFromPlayStore;
        }

        public override Uri PackageUpdateUrl()
        {
            // An R is placed before the version in the query. A null ProductName becomes an empty
            // path segment, because string concatenation treats null as empty.
            return new Uri("https://ota.example/aOTA/"
                                    + ProductName + "/"
                                    + "deploy.php?version=R" + TargetVersionForUrl);
        }
        #endregion
    }
}
