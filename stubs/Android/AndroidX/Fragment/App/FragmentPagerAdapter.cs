// Stand-in for AndroidX.Fragment.App.FragmentPagerAdapter: pages of a ViewPager made of fragments, which are added
// to the pager once and then kept (detached when their page goes).
using System;
using Android.Runtime;
using Android.Views;
using AndroidX.ViewPager.Widget;

namespace AndroidX.Fragment.App
{
    /// <summary>
    /// Gives a ViewPager its pages as fragments.
    /// </summary>
    public abstract class FragmentPagerAdapter : PagerAdapter
    {
        private readonly FragmentManager fragmentManager;
        private FragmentTransaction transaction;

        /// <summary>
        /// An adapter adding its fragments through the manager.
        /// </summary>
        protected FragmentPagerAdapter(FragmentManager fm)
        {
            fragmentManager = fm;
        }

        /// <summary>
        /// Creates the managed peer of a Java adapter.
        /// </summary>
        protected FragmentPagerAdapter(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        /// <summary>
        /// The fragment of the page.
        /// </summary>
        public abstract Fragment GetItem(int position);

        /// <summary>
        /// Id of the page (its position by default).
        /// </summary>
        public virtual long GetItemId(int position)
        {
            return position;
        }

        /// <summary>
        /// Adds (or attaches again) the page's fragment to the pager.
        /// </summary>
        public override Java.Lang.Object InstantiateItem(ViewGroup container, int position)
        {
            if (transaction == null)
                transaction = fragmentManager.BeginTransaction();
            string name = "android:switcher:" + container.Id + ":" + GetItemId(position);
            Fragment fragment = fragmentManager.FindFragmentByTag(name);
            if (fragment != null)
                transaction.Attach(fragment);
            else
            {
                fragment = GetItem(position);
                transaction.Add(container.Id, fragment, name);
            }
            return fragment;
        }

        /// <summary>
        /// Detaches the page's fragment.
        /// </summary>
        public override void DestroyItem(ViewGroup container, int position, Java.Lang.Object @object)
        {
            if (transaction == null)
                transaction = fragmentManager.BeginTransaction();
            transaction.Detach((Fragment)@object);
        }

        /// <summary>
        /// Runs the page changes.
        /// </summary>
        public override void FinishUpdate(ViewGroup container)
        {
            transaction?.CommitNowAllowingStateLoss();
            transaction = null;
        }

        /// <summary>
        /// True when the view is the fragment's.
        /// </summary>
        public override bool IsViewFromObject(View view, Java.Lang.Object @object)
        {
            return ((Fragment)@object).View == view;
        }
    }
}
