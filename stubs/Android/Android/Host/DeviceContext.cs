// Part of the stand-in device: the system context that every component's context wraps (Android's ContextImpl).
using System.IO;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;

namespace Android.Host
{
    /// <summary>
    /// The device's side of a context.
    /// </summary>
    internal sealed class DeviceContext : Context
    {
        public override Context ApplicationContext
        {
            get
            {
                return (Context)AppHost.Application ?? this;
            }
        }

        public override Resources Resources
        {
            get
            {
                return AppHost.Resources;
            }
        }

        public override AssetManager Assets { get; } = new AssetManager();

        public override string PackageName
        {
            get
            {
                return AppHost.PackageName;
            }
        }

        public override PackageManager PackageManager { get; } = new PackageManager();

        public override ContentResolver ContentResolver { get; } = new ContentResolver();

        public override Java.Lang.Object GetSystemService(string name)
        {
            return AppHost.GetSystemService(name);
        }

        public override void StartActivity(Intent intent)
        {
            AppHost.StartActivity(this, intent, -1);
        }

        public override Java.IO.File GetExternalFilesDir(string type)
        {
            string path = Path.Combine(AppHost.DataFolder, "external", type ?? string.Empty);
            Directory.CreateDirectory(path);
            return new Java.IO.File(path);
        }

        public override Permission CheckSelfPermission(string permission)
        {
            return AppHost.CheckPermission(permission);
        }

        // No other app runs on the stand-in device, so there is nobody to grant URI access to or take it from.
        public override void GrantUriPermission(string toPackage, Net.Uri uri, ActivityFlags modeFlags)
        {
        }

        public override void RevokeUriPermission(string toPackage, Net.Uri uri, ActivityFlags modeFlags)
        {
        }

        public override void RevokeUriPermission(Net.Uri uri, ActivityFlags modeFlags)
        {
        }
    }
}
