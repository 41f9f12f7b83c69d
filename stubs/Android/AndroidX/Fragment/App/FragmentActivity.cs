// Stand-in for AndroidX.Fragment.App.FragmentActivity: an activity hosting fragments; its fragments follow its
// lifecycle, add to its options menu, and the back key pops their back stack first.
using System;
using Android.App;
using Android.OS;
using Android.Runtime;
using Android.Views;

namespace AndroidX.Fragment.App
{
    /// <summary>
    /// An activity with fragments.
    /// </summary>
    public class FragmentActivity : Activity
    {
        private FragmentManager fragmentManager;

        /// <summary>
        /// Creates the activity.
        /// </summary>
        public FragmentActivity()
        {
        }

        /// <summary>
        /// Creates the managed peer of a Java activity.
        /// </summary>
        protected FragmentActivity(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        /// <summary>
        /// The manager of the activity's fragments.
        /// </summary>
        public virtual FragmentManager SupportFragmentManager
        {
            get
            {
                return fragmentManager ?? (fragmentManager = new FragmentManager(this));
            }
        }

        /// <summary>
        /// Pops the fragments' back stack, or finishes the activity when it is empty.
        /// </summary>
        public override void OnBackPressed()
        {
            if (SupportFragmentManager.PopBackStackImmediate())
                return;
            base.OnBackPressed();
        }

        /// <summary>
        /// Fills the options menu: the activity's items, then the fragments'.
        /// </summary>
        public override bool OnCreatePanelMenu(int featureId, IMenu menu)
        {
            bool show = base.OnCreatePanelMenu(featureId, menu);
            return SupportFragmentManager.DispatchCreateOptionsMenu(menu, MenuInflater) | show;
        }

        /// <summary>
        /// Updates the options menu: the activity's items, then the fragments'.
        /// </summary>
        public override bool OnPrepareOptionsMenu(IMenu menu)
        {
            bool show = base.OnPrepareOptionsMenu(menu);
            SupportFragmentManager.DispatchPrepareOptionsMenu(menu);
            return show;
        }

        /// <summary>
        /// Gives the chosen item to the activity, then to the fragments.
        /// </summary>
        public override bool OnMenuItemSelected(int featureId, IMenuItem item)
        {
            return base.OnMenuItemSelected(featureId, item) || SupportFragmentManager.DispatchOptionsItemSelected(item);
        }

        /// <summary>
        /// Creates the activity, then its fragments.
        /// </summary>
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SupportFragmentManager.DispatchState(FragmentState.Created);
        }

        /// <summary>
        /// Starts the activity, then its fragments (building their views).
        /// </summary>
        protected override void OnStart()
        {
            base.OnStart();
            SupportFragmentManager.ExecutePendingTransactions();
            SupportFragmentManager.DispatchState(FragmentState.Started);
        }

        /// <summary>
        /// Resumes the fragments once the activity is resumed.
        /// </summary>
        protected override void OnPostResume()
        {
            base.OnPostResume();
            SupportFragmentManager.DispatchState(FragmentState.Resumed);
        }

        /// <summary>
        /// Pauses the fragments, then the activity.
        /// </summary>
        protected override void OnPause()
        {
            SupportFragmentManager.DispatchState(FragmentState.Started);
            base.OnPause();
        }

        /// <summary>
        /// Stops the fragments, then the activity.
        /// </summary>
        protected override void OnStop()
        {
            SupportFragmentManager.DispatchState(FragmentState.ViewCreated);
            base.OnStop();
        }

        /// <summary>
        /// Destroys the fragments, then the activity.
        /// </summary>
        protected override void OnDestroy()
        {
            SupportFragmentManager.DispatchState(FragmentState.Initializing);
            base.OnDestroy();
        }
    }
}
