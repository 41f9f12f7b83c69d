// Stand-in for Android.Content.PM.PackageManager: what is installed on the device. The app is, with its activities;
// other apps are those listed in AppHost.InstalledApps.
using System.Collections.Generic;
using System.Linq;
using Android.Host;

namespace Android.Content.PM
{
    /// <summary>
    /// Answers questions about the installed packages.
    /// </summary>
    public class PackageManager : Java.Lang.Object
    {
        /// <summary>
        /// The intent that starts the package's launcher activity, or null.
        /// </summary>
        public virtual Intent GetLaunchIntentForPackage(string packageName)
        {
            if (packageName != AppHost.PackageName || AppHost.LauncherActivity == null)
                return null;
            Intent intent = new Intent(Intent.ActionMain);
            intent.AddCategory(Intent.CategoryLauncher);
            intent.ComponentType = AppHost.LauncherActivity;
            intent.Component = new ComponentName(packageName, AppHost.LauncherActivity.FullName);
            return intent;
        }

        /// <summary>
        /// Facts about an installed package.
        /// </summary>
        public virtual PackageInfo GetPackageInfo(string packageName, PackageInfoFlags flags)
        {
            if (packageName == AppHost.PackageName)
                return new PackageInfo { PackageName = packageName, VersionName = AppHost.VersionName };
            InstalledApp app = AppHost.InstalledApps.FirstOrDefault(a => a.PackageName == packageName);
            if (app == null)
                throw new NameNotFoundException(packageName);
            return new PackageInfo { PackageName = packageName };
        }

        /// <summary>
        /// The package that installed the given one (an app store), or null when it was installed otherwise.
        /// </summary>
        public virtual string GetInstallerPackageName(string packageName)
        {
            return packageName == AppHost.PackageName ? AppHost.InstallerPackageName : null;
        }

        /// <summary>
        /// The activities (of the app, then of the other apps) that can handle the intent.
        /// </summary>
        public virtual IList<ResolveInfo> QueryIntentActivities(Intent intent, PackageInfoFlags flags)
        {
            List<ResolveInfo> found = new List<ResolveInfo>();
            if (intent == null)
                return found;
            System.Type own = AppHost.ResolveActivityType(intent);
            if (own != null)
                found.Add(Info(AppHost.PackageName, own.FullName));
            if (intent.ComponentType == null)
            {
                foreach (InstalledApp app in AppHost.InstalledApps.Where(a => a.Handles(intent)))
                    found.Add(Info(app.PackageName, app.ActivityName));
            }
            return found;
        }

        private static ResolveInfo Info(string packageName, string name)
        {
            return new ResolveInfo { ActivityInfo = new ActivityInfo { PackageName = packageName, Name = name } };
        }

        /// <summary>
        /// Thrown when a package is not installed.
        /// </summary>
        public class NameNotFoundException : Java.Lang.Exception
        {
            /// <summary>
            /// Creates the error for the package.
            /// </summary>
            public NameNotFoundException(string name)
                : base(name)
            {
            }
        }
    }
}
