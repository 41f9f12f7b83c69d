// Stand-in for Android.Manifest: names of the system permissions.
namespace Android
{
    /// <summary>
    /// Constants of the manifest.
    /// </summary>
    public sealed class Manifest : Java.Lang.Object
    {
        /// <summary>
        /// Permission names.
        /// </summary>
        public sealed class Permission : Java.Lang.Object
        {
            /// <summary>Use of the camera.</summary>
            public const string Camera = "android.permission.CAMERA";

            /// <summary>Reading the shared storage.</summary>
            public const string ReadExternalStorage = "android.permission.READ_EXTERNAL_STORAGE";

            /// <summary>Writing the shared storage.</summary>
            public const string WriteExternalStorage = "android.permission.WRITE_EXTERNAL_STORAGE";
        }
    }
}
