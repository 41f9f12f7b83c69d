// Stand-in for Android.Content.Context: access to the app's environment (resources, services, activities).
using System;
using Android.Content.PM;
using Android.Content.Res;
using Android.Util;

namespace Android.Content
{
    /// <summary>
    /// The app's environment as seen by a component.
    /// </summary>
    public abstract class Context : Java.Lang.Object
    {
        /// <summary>Name of the keyboard service.</summary>
        public const string InputMethodService = "input_method";

        /// <summary>Name of the telephony service.</summary>
        public const string TelephonyService = "phone";

        /// <summary>Name of the layout inflater service.</summary>
        public const string LayoutInflaterService = "layout_inflater";

        /// <summary>
        /// Creates a context.
        /// </summary>
        protected Context()
        {
        }

        /// <summary>
        /// Creates the managed peer of a Java context.
        /// </summary>
        protected Context(IntPtr handle, Android.Runtime.JniHandleOwnership transfer)
            : base(handle, transfer)
        {
        }

        /// <summary>
        /// The context of the whole app.
        /// </summary>
        public abstract Context ApplicationContext { get; }

        /// <summary>
        /// The app's resources.
        /// </summary>
        public abstract Resources Resources { get; }

        /// <summary>
        /// The app's assets.
        /// </summary>
        public abstract AssetManager Assets { get; }

        /// <summary>
        /// Name of the app's package.
        /// </summary>
        public abstract string PackageName { get; }

        /// <summary>
        /// The device's package manager.
        /// </summary>
        public abstract PackageManager PackageManager { get; }

        /// <summary>
        /// Access to the device's shared content.
        /// </summary>
        public abstract ContentResolver ContentResolver { get; }

        /// <summary>
        /// A system service by name (Context.InputMethodService, ...), or null.
        /// </summary>
        public abstract Java.Lang.Object GetSystemService(string name);

        /// <summary>
        /// Starts the activity the intent names.
        /// </summary>
        public abstract void StartActivity(Intent intent);

        /// <summary>
        /// Starts the activity of the given class.
        /// </summary>
        public void StartActivity(Type type)
        {
            StartActivity(new Intent(this, type));
        }

        /// <summary>
        /// The app's folder of the given kind on the shared storage.
        /// </summary>
        public abstract Java.IO.File GetExternalFilesDir(string type);

        /// <summary>
        /// Whether the app holds the permission.
        /// </summary>
        public abstract Permission CheckSelfPermission(string permission);

        /// <summary>
        /// Lets another package access the URI.
        /// </summary>
        public abstract void GrantUriPermission(string toPackage, Net.Uri uri, ActivityFlags modeFlags);

        /// <summary>
        /// Withdraws a package's access to the URI.
        /// </summary>
        public abstract void RevokeUriPermission(string toPackage, Net.Uri uri, ActivityFlags modeFlags);

        /// <summary>
        /// Withdraws every package's access to the URI.
        /// </summary>
        public abstract void RevokeUriPermission(Net.Uri uri, ActivityFlags modeFlags);

        /// <summary>
        /// A string resource.
        /// </summary>
        public string GetString(int resId)
        {
            return Resources.GetString(resId);
        }

        /// <summary>
        /// The values that the attribute set gives for the listed attributes (a styleable).
        /// </summary>
        public TypedArray ObtainStyledAttributes(IAttributeSet set, int[] attrs)
        {
            return new TypedArray(Resources, set, attrs);
        }
    }
}
