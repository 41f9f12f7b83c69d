// Stand-in for AndroidX.ViewPager.Widget.ViewPager: pages side by side, one current. All pages of the adapter are
// made at once (nothing scrolls here); changing the current page tells the listeners.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Database;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace AndroidX.ViewPager.Widget
{
    /// <summary>
    /// Shows one page of an adapter at a time.
    /// </summary>
    public class ViewPager : ViewGroup
    {
        private readonly List<IOnPageChangeListener> listeners = new List<IOnPageChangeListener>();
        private readonly List<Java.Lang.Object> items = new List<Java.Lang.Object>();
        private readonly Observer observer;
        private PagerAdapter adapter;
        private int currentItem;

        /// <summary>
        /// Creates the pager in the context.
        /// </summary>
        public ViewPager(Context context)
            : base(context)
        {
            observer = new Observer(this);
        }

        /// <summary>
        /// Creates the pager from layout attributes.
        /// </summary>
        public ViewPager(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
            observer = new Observer(this);
        }

        /// <summary>
        /// Creates the managed peer of a Java pager.
        /// </summary>
        protected ViewPager(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
            observer = new Observer(this);
        }

        /// <summary>
        /// Told about page changes.
        /// </summary>
        public interface IOnPageChangeListener
        {
            /// <summary>The scroll state changed.</summary>
            void OnPageScrollStateChanged(int state);

            /// <summary>The pages scrolled.</summary>
            void OnPageScrolled(int position, float positionOffset, int positionOffsetPixels);

            /// <summary>A page became current.</summary>
            void OnPageSelected(int position);
        }

        /// <summary>
        /// Raised when a page becomes current.
        /// </summary>
        public event EventHandler<PageSelectedEventArgs> PageSelected;

        /// <summary>
        /// The adapter of the pages; setting it makes the pages.
        /// </summary>
        public virtual PagerAdapter Adapter
        {
            get
            {
                return adapter;
            }
            set
            {
                if (adapter != null)
                {
                    adapter.UnregisterDataSetObserver(observer);
                    adapter.StartUpdate(this);
                    for (int i = 0; i < items.Count; i++)
                        adapter.DestroyItem(this, i, items[i]);
                    adapter.FinishUpdate(this);
                    items.Clear();
                }
                adapter = value;
                currentItem = 0;
                adapter?.RegisterDataSetObserver(observer);
                Populate();
            }
        }

        /// <summary>
        /// Position of the current page.
        /// </summary>
        public virtual int CurrentItem
        {
            get
            {
                return currentItem;
            }
            set
            {
                SetCurrentItem(value, false);
            }
        }

        /// <summary>
        /// Pages kept on each side of the current one.
        /// </summary>
        public int OffscreenPageLimit { get; set; } = 1;

        /// <summary>
        /// Makes the page at the position current and tells the listeners.
        /// </summary>
        public void SetCurrentItem(int item, bool smoothScroll)
        {
            if (adapter == null || adapter.Count == 0)
                return;
            item = Math.Max(0, Math.Min(adapter.Count - 1, item));
            if (item == currentItem)
                return;
            currentItem = item;
            adapter.SetPrimaryItem(this, item, items[item]);
            foreach (IOnPageChangeListener listener in listeners.ToArray())
                listener.OnPageSelected(item);
            PageSelected?.Invoke(this, new PageSelectedEventArgs(item));
        }

        /// <summary>
        /// Adds a listener of page changes.
        /// </summary>
        public void AddOnPageChangeListener(IOnPageChangeListener listener)
        {
            listeners.Add(listener);
        }

        /// <summary>
        /// Removes a listener of page changes.
        /// </summary>
        public void RemoveOnPageChangeListener(IOnPageChangeListener listener)
        {
            listeners.Remove(listener);
        }

        private void Populate()
        {
            if (adapter == null)
                return;
            adapter.StartUpdate(this);
            for (int i = 0; i < items.Count; i++)
            {
                int position = adapter.GetItemPosition(items[i]);
                if (position == PagerAdapter.PositionNone || i >= adapter.Count)
                {
                    adapter.DestroyItem(this, i, items[i]);
                    items[i] = null;
                }
            }
            while (items.Count > adapter.Count)
                items.RemoveAt(items.Count - 1);
            for (int i = 0; i < adapter.Count; i++)
            {
                if (i == items.Count)
                    items.Add(null);
                if (items[i] == null)
                    items[i] = adapter.InstantiateItem(this, i);
            }
            if (currentItem >= adapter.Count)
                currentItem = Math.Max(0, adapter.Count - 1);
            if (adapter.Count > 0)
                adapter.SetPrimaryItem(this, currentItem, items[currentItem]);
            adapter.FinishUpdate(this);
        }

        private sealed class Observer : DataSetObserver
        {
            private readonly ViewPager owner;

            public Observer(ViewPager owner)
            {
                this.owner = owner;
            }

            public override void OnChanged()
            {
                owner.Populate();
            }
        }

        /// <summary>
        /// A page became current.
        /// </summary>
        public class PageSelectedEventArgs : EventArgs
        {
            /// <summary>
            /// Creates the arguments.
            /// </summary>
            public PageSelectedEventArgs(int position)
            {
                Position = position;
            }

            /// <summary>Position of the page.</summary>
            public int Position { get; }
        }
    }
}
