// Stand-in for MvvmCross.Platforms.Android.MvxApplicationCallbacksCurrentTopActivity (MvvmCross Android platform):
// follows the activities through the application's lifecycle callbacks.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.OS;

namespace MvvmCross.Platforms.Android
{
    /// <summary>
    /// Keeps the live activities in the order they last came forward (created, started, resumed); the last
    /// one is the top. Destroyed activities are dropped.
    /// </summary>
    public class MvxApplicationCallbacksCurrentTopActivity : Java.Lang.Object, Application.IActivityLifecycleCallbacks, IMvxAndroidCurrentTopActivity
    {
        private readonly List<Activity> activities = new List<Activity>();

        /// <summary>Raised after an activity resumed (it is then the top one).</summary>
        public event Action<Activity> ActivityResumed;

        /// <inheritdoc />
        public Activity Activity
        {
            get
            {
                lock (activities)
                {
                    return activities.LastOrDefault();
                }
            }
        }

        /// <summary>The live activities, the top last.</summary>
        public IReadOnlyList<Activity> Activities
        {
            get
            {
                lock (activities)
                {
                    return activities.ToArray();
                }
            }
        }

        /// <inheritdoc />
        public void OnActivityCreated(Activity activity, Bundle savedInstanceState)
        {
            BringForward(activity);
        }

        /// <inheritdoc />
        public void OnActivityStarted(Activity activity)
        {
            BringForward(activity);
        }

        /// <inheritdoc />
        public void OnActivityResumed(Activity activity)
        {
            BringForward(activity);
            ActivityResumed?.Invoke(activity);
        }

        /// <inheritdoc />
        public void OnActivityPaused(Activity activity)
        {
        }

        /// <inheritdoc />
        public void OnActivityStopped(Activity activity)
        {
        }

        /// <inheritdoc />
        public void OnActivitySaveInstanceState(Activity activity, Bundle outState)
        {
        }

        /// <inheritdoc />
        public void OnActivityDestroyed(Activity activity)
        {
            lock (activities)
            {
                activities.Remove(activity);
            }
        }

        private void BringForward(Activity activity)
        {
            lock (activities)
            {
                activities.Remove(activity);
                activities.Add(activity);
            }
        }
    }
}
