// Stand-in for AndroidX.ViewPager.Widget.PagerAdapter: the pages of a ViewPager.
using System;
using System.Collections.Generic;
using Android.Database;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Java.Lang;

namespace AndroidX.ViewPager.Widget
{
    /// <summary>
    /// Gives a ViewPager its pages.
    /// </summary>
    public abstract class PagerAdapter : Java.Lang.Object
    {
        /// <summary>The page keeps its position.</summary>
        public const int PositionUnchanged = -1;

        /// <summary>The page is gone.</summary>
        public const int PositionNone = -2;

        private readonly List<DataSetObserver> observers = new List<DataSetObserver>();

        /// <summary>
        /// Creates the adapter.
        /// </summary>
        protected PagerAdapter()
        {
        }

        /// <summary>
        /// Creates the managed peer of a Java adapter.
        /// </summary>
        protected PagerAdapter(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        /// <summary>
        /// Number of pages.
        /// </summary>
        public abstract int Count { get; }

        /// <summary>
        /// Makes the page at the position in the container; gives the object standing for it.
        /// </summary>
        public virtual Java.Lang.Object InstantiateItem(ViewGroup container, int position)
        {
            throw new NotSupportedException("Required method InstantiateItem was not overridden");
        }

        /// <summary>
        /// Takes the page away.
        /// </summary>
        public virtual void DestroyItem(ViewGroup container, int position, Java.Lang.Object @object)
        {
            throw new NotSupportedException("Required method DestroyItem was not overridden");
        }

        /// <summary>
        /// True when the view is the page's.
        /// </summary>
        public abstract bool IsViewFromObject(View view, Java.Lang.Object @object);

        /// <summary>
        /// Page changes start.
        /// </summary>
        public virtual void StartUpdate(ViewGroup container)
        {
        }

        /// <summary>
        /// Page changes are done.
        /// </summary>
        public virtual void FinishUpdate(ViewGroup container)
        {
        }

        /// <summary>
        /// The page shown now.
        /// </summary>
        public virtual void SetPrimaryItem(ViewGroup container, int position, Java.Lang.Object @object)
        {
        }

        /// <summary>
        /// New position of a page after a data change (PositionUnchanged by default).
        /// </summary>
        public virtual int GetItemPosition(Java.Lang.Object @object)
        {
            return PositionUnchanged;
        }

        /// <summary>
        /// Title of the page, or null.
        /// </summary>
        public virtual ICharSequence GetPageTitleFormatted(int position)
        {
            return null;
        }

        /// <summary>
        /// State of the pages to save, or null.
        /// </summary>
        public virtual IParcelable SaveState()
        {
            return null;
        }

        /// <summary>
        /// Restores saved page state.
        /// </summary>
        public virtual void RestoreState(IParcelable state, ClassLoader loader)
        {
        }

        /// <summary>
        /// Tells the pager that the pages changed.
        /// </summary>
        public virtual void NotifyDataSetChanged()
        {
            foreach (DataSetObserver observer in observers.ToArray())
                observer.OnChanged();
        }

        /// <summary>
        /// Starts telling the observer about changes.
        /// </summary>
        public virtual void RegisterDataSetObserver(DataSetObserver observer)
        {
            observers.Add(observer);
        }

        /// <summary>
        /// Stops telling the observer about changes.
        /// </summary>
        public virtual void UnregisterDataSetObserver(DataSetObserver observer)
        {
            observers.Remove(observer);
        }
    }
}
