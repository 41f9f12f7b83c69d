// Stand-in for Android.App.Application: the app's process-wide object; tells registered callbacks about the
// activities' lifecycles.
using System;
using System.Collections.Generic;
using System.Threading;
using Android.Content;
using Android.Host;
using Android.OS;
using Android.Runtime;

namespace Android.App
{
    /// <summary>
    /// The application.
    /// </summary>
    public class Application : ContextWrapper
    {
        private readonly List<IActivityLifecycleCallbacks> callbacks = new List<IActivityLifecycleCallbacks>();

        /// <summary>
        /// Creates the application.
        /// </summary>
        public Application()
        {
        }

        /// <summary>
        /// Creates the managed peer of the Java application (the system creates the app this way).
        /// </summary>
        protected Application(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        /// <summary>
        /// Told about every activity's lifecycle.
        /// </summary>
        public interface IActivityLifecycleCallbacks
        {
            /// <summary>An activity was created.</summary>
            void OnActivityCreated(Activity activity, Bundle savedInstanceState);

            /// <summary>An activity was started.</summary>
            void OnActivityStarted(Activity activity);

            /// <summary>An activity was resumed.</summary>
            void OnActivityResumed(Activity activity);

            /// <summary>An activity was paused.</summary>
            void OnActivityPaused(Activity activity);

            /// <summary>An activity was stopped.</summary>
            void OnActivityStopped(Activity activity);

            /// <summary>An activity saved its state.</summary>
            void OnActivitySaveInstanceState(Activity activity, Bundle outState);

            /// <summary>An activity was destroyed.</summary>
            void OnActivityDestroyed(Activity activity);
        }

        /// <summary>
        /// The running app's context.
        /// </summary>
        public static Context Context
        {
            get
            {
                return (Context)AppHost.Application ?? AppHost.DeviceContext;
            }
        }

        /// <summary>
        /// Synchronization context of the UI thread.
        /// </summary>
        public static SynchronizationContext SynchronizationContext
        {
            get
            {
                return Looper.MainLooper.SynchronizationContext;
            }
        }

        /// <summary>
        /// The application itself.
        /// </summary>
        public override Context ApplicationContext
        {
            get
            {
                return this;
            }
        }

        /// <summary>
        /// Called when the app starts, before any activity.
        /// </summary>
        public virtual void OnCreate()
        {
        }

        /// <summary>
        /// Registers callbacks of the activities' lifecycles.
        /// </summary>
        public virtual void RegisterActivityLifecycleCallbacks(IActivityLifecycleCallbacks callback)
        {
            callbacks.Add(callback);
        }

        /// <summary>
        /// Unregisters callbacks of the activities' lifecycles.
        /// </summary>
        public virtual void UnregisterActivityLifecycleCallbacks(IActivityLifecycleCallbacks callback)
        {
            callbacks.Remove(callback);
        }

        internal void Dispatch(Action<IActivityLifecycleCallbacks> call)
        {
            foreach (IActivityLifecycleCallbacks callback in callbacks.ToArray())
                call(callback);
        }
    }
}
