// Stand-in for Android.Content.ContextWrapper: a context that passes every call to its base context.
using System;
using Android.Content.PM;
using Android.Content.Res;
using Android.Host;

namespace Android.Content
{
    /// <summary>
    /// A context that delegates to another (the device's, unless attached otherwise).
    /// </summary>
    public class ContextWrapper : Context
    {
        private Context baseContext;

        /// <summary>
        /// Creates a wrapper of the device's context.
        /// </summary>
        public ContextWrapper()
        {
        }

        /// <summary>
        /// Creates a wrapper of the context.
        /// </summary>
        public ContextWrapper(Context baseContext)
        {
            this.baseContext = baseContext;
        }

        /// <summary>
        /// Creates the managed peer of a Java context.
        /// </summary>
        protected ContextWrapper(IntPtr handle, Android.Runtime.JniHandleOwnership transfer)
            : base(handle, transfer)
        {
        }

        /// <summary>
        /// The wrapped context.
        /// </summary>
        public virtual Context BaseContext
        {
            get
            {
                return baseContext ?? AppHost.DeviceContext;
            }
        }

        /// <summary>
        /// The context of the whole app.
        /// </summary>
        public override Context ApplicationContext
        {
            get
            {
                return BaseContext.ApplicationContext;
            }
        }

        /// <summary>
        /// The app's resources.
        /// </summary>
        public override Resources Resources
        {
            get
            {
                return BaseContext.Resources;
            }
        }

        /// <summary>
        /// The app's assets.
        /// </summary>
        public override AssetManager Assets
        {
            get
            {
                return BaseContext.Assets;
            }
        }

        /// <summary>
        /// Name of the app's package.
        /// </summary>
        public override string PackageName
        {
            get
            {
                return BaseContext.PackageName;
            }
        }

        /// <summary>
        /// The device's package manager.
        /// </summary>
        public override PackageManager PackageManager
        {
            get
            {
                return BaseContext.PackageManager;
            }
        }

        /// <summary>
        /// Access to the device's shared content.
        /// </summary>
        public override ContentResolver ContentResolver
        {
            get
            {
                return BaseContext.ContentResolver;
            }
        }

        /// <summary>
        /// A system service by name, or null.
        /// </summary>
        public override Java.Lang.Object GetSystemService(string name)
        {
            return BaseContext.GetSystemService(name);
        }

        /// <summary>
        /// Starts the activity the intent names.
        /// </summary>
        public override void StartActivity(Intent intent)
        {
            AppHost.StartActivity(this, intent, -1);
        }

        /// <summary>
        /// The app's folder of the given kind on the shared storage.
        /// </summary>
        public override Java.IO.File GetExternalFilesDir(string type)
        {
            return BaseContext.GetExternalFilesDir(type);
        }

        /// <summary>
        /// Whether the app holds the permission.
        /// </summary>
        public override Permission CheckSelfPermission(string permission)
        {
            return BaseContext.CheckSelfPermission(permission);
        }

        /// <summary>
        /// Lets another package access the URI.
        /// </summary>
        public override void GrantUriPermission(string toPackage, Net.Uri uri, ActivityFlags modeFlags)
        {
            BaseContext.GrantUriPermission(toPackage, uri, modeFlags);
        }

        /// <summary>
        /// Withdraws a package's access to the URI.
        /// </summary>
        public override void RevokeUriPermission(string toPackage, Net.Uri uri, ActivityFlags modeFlags)
        {
            BaseContext.RevokeUriPermission(toPackage, uri, modeFlags);
        }

        /// <summary>
        /// Withdraws every package's access to the URI.
        /// </summary>
        public override void RevokeUriPermission(Net.Uri uri, ActivityFlags modeFlags)
        {
            BaseContext.RevokeUriPermission(uri, modeFlags);
        }

        /// <summary>
        /// Sets the wrapped context (done by the system when the component is created).
        /// </summary>
        protected virtual void AttachBaseContext(Context context)
        {
            baseContext = context;
        }

        internal void Attach(Context context)
        {
            AttachBaseContext(context);
        }
    }
}
