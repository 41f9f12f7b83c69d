// Stand-in for Google.Android.Material.Tabs.TabLayout; the app imports this namespace (its tabs are its own
// TabPageIndicator), which needs a type to exist.
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace Google.Android.Material.Tabs
{
    /// <summary>
    /// A row of tabs.
    /// </summary>
    public class TabLayout : ViewGroup
    {
        /// <summary>
        /// Creates the tabs in the context.
        /// </summary>
        public TabLayout(Context context)
            : base(context)
        {
        }

        /// <summary>
        /// Creates the tabs from layout attributes.
        /// </summary>
        public TabLayout(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
        }

        /// <summary>
        /// Creates the managed peer of a Java view.
        /// </summary>
        protected TabLayout(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }
    }
}
