// Stand-in for AndroidX.AppCompat.App.AppCompatActivity: a fragment activity whose action bar is a toolbar of its
// layout (the app's themes have no built-in bar).
using System;
using Android.Runtime;
using AndroidX.AppCompat.Widget;
using AndroidX.Fragment.App;

namespace AndroidX.AppCompat.App
{
    /// <summary>
    /// An activity with an app bar.
    /// </summary>
    public class AppCompatActivity : FragmentActivity
    {
        private ActionBar actionBar;

        /// <summary>
        /// Creates the activity.
        /// </summary>
        public AppCompatActivity()
        {
        }

        /// <summary>
        /// Creates the managed peer of a Java activity.
        /// </summary>
        protected AppCompatActivity(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        /// <summary>
        /// The action bar, or null until a toolbar is set.
        /// </summary>
        public virtual ActionBar SupportActionBar
        {
            get
            {
                return actionBar;
            }
        }

        /// <summary>
        /// Makes the toolbar the activity's action bar (null removes it).
        /// </summary>
        public virtual void SetSupportActionBar(Toolbar toolbar)
        {
            actionBar = toolbar == null ? null : new ActionBar(toolbar);
            if (toolbar != null && toolbar.Title == null)
                toolbar.Title = Title;
        }
    }
}
