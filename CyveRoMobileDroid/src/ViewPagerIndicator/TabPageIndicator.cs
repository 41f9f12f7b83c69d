using System;
using System.Collections.Generic;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Widget;
using AndroidX.ViewPager.Widget;
using CyveRo.Mobile.Droid.Interface;

namespace CyveRo.Mobile.Droid.ViewPagerIndicator
{
    /// <summary>
    /// Row of tabs, one per page of a ViewPager, titled from the pager's adapter. Tapping a tab
    /// shows its page; moving to a page selects its tab.
    /// </summary>
    public class TabPageIndicator : LinearLayout, IPageIndicator
    {
        private ViewPager.IOnPageChangeListener listener;
        private int selectedTabIndex;
        private ViewPager viewPager;

        public TabPageIndicator(Context context)
            : this(context, null)
        {
        }

        public TabPageIndicator(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
            Orientation = Orientation.Horizontal;
        }

        protected TabPageIndicator(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        /// <summary>
        /// The tabs, in page order; rebuilt by NotifyDataSetChanged.
        /// </summary>
        public List<TabView> TabViewList { get; } = new List<TabView>();

        /// <summary>
        /// Index of the selected tab; setting it shows that page in the pager too.
        /// </summary>
        public int CurrentItem
        {
            get => selectedTabIndex;
            set
            {
                if (viewPager == null)
                {
                    throw new InvalidOperationException("ViewPager has not been bound.");
                }

                selectedTabIndex = value;
                viewPager.CurrentItem = value;

                foreach (var tab in TabViewList)
                {
                    tab.Selected = tab.Index == value;
                }
            }
        }

        /// <summary>
        /// Builds one tab per page of the pager's adapter, then selects the current one again (the
        /// last one when there are fewer pages now).
        /// </summary>
        public void NotifyDataSetChanged()
        {
            RemoveAllViews();
            TabViewList.Clear();

            var adapter = viewPager.Adapter;
            int count = adapter.Count;
            for (int i = 0; i < count; i++)
            {
                var tab = new TabView(Context, i)
                {
                    Text = adapter.GetPageTitleFormatted(i)?.ToString() ?? string.Empty
                };
                tab.Click += OnTabClick;
                TabViewList.Add(tab);
                AddView(tab, new LinearLayout.LayoutParams(0, LayoutParams.MatchParent, 1));
            }

            if (selectedTabIndex >= count)
            {
                selectedTabIndex = Math.Max(count - 1, 0);
            }

            CurrentItem = selectedTabIndex;
            RequestLayout();
        }

        /// <summary>
        /// Forwards the pager's events to the listener, if any.
        /// </summary>
        public void OnPageScrollStateChanged(int state)
        {
            listener?.OnPageScrollStateChanged(state);
        }

        /// <summary>
        /// Forwards the pager's events to the listener, if any.
        /// </summary>
        public void OnPageScrolled(int position, float positionOffset, int positionOffsetPixels)
        {
            listener?.OnPageScrolled(position, positionOffset, positionOffsetPixels);
        }

        /// <summary>
        /// Selects the tab of the page now shown, then tells the listener.
        /// </summary>
        public void OnPageSelected(int position)
        {
            CurrentItem = position;
            listener?.OnPageSelected(position);
        }

        /// <summary>
        /// Sets the listener that receives the pager's events through the indicator.
        /// </summary>
        public void SetOnPageChangeListener(ViewPager.IOnPageChangeListener listener)
        {
            this.listener = listener;
        }

        /// <summary>
        /// Binds the indicator to the pager, which must already have its adapter, and builds the
        /// tabs.
        /// </summary>
        public void SetViewPager(ViewPager view)
        {
            if (viewPager == view)
            {
                return;
            }

            if (view.Adapter == null)
            {
                throw new InvalidOperationException("ViewPager does not have adapter instance.");
            }

            viewPager?.RemoveOnPageChangeListener(this);
            viewPager = view;
            view.AddOnPageChangeListener(this);
            NotifyDataSetChanged();
        }

        /// <summary>
        /// Binds the indicator to the pager and shows the page at initialPosition.
        /// </summary>
        public void SetViewPager(ViewPager view, int initialPosition)
        {
            SetViewPager(view);
            CurrentItem = initialPosition;
        }

        private void OnTabClick(object sender, EventArgs e)
        {
            CurrentItem = ((TabView)sender).Index;
        }
    }
}
