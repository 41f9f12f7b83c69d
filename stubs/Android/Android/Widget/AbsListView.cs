// Stand-in for Android.Widget.AbsListView: base of the scrolling item lists.
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;

namespace Android.Widget
{
    /// <summary>
    /// A scrolling list of items.
    /// </summary>
    public abstract class AbsListView : AdapterView<IListAdapter>
    {
        /// <summary>
        /// Creates the list in the context.
        /// </summary>
        protected AbsListView(Context context)
            : base(context)
        {
        }

        /// <summary>
        /// Creates the list from layout attributes.
        /// </summary>
        protected AbsListView(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
        }

        /// <summary>
        /// Creates the managed peer of a Java list.
        /// </summary>
        protected AbsListView(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }
    }
}
