// Stand-in for Android.Widget.ListView: a vertical list of an adapter's items.
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;

namespace Android.Widget
{
    /// <summary>
    /// A vertical list.
    /// </summary>
    public class ListView : AbsListView
    {
        /// <summary>
        /// Creates the list in the context.
        /// </summary>
        public ListView(Context context)
            : base(context)
        {
        }

        /// <summary>
        /// Creates the list from layout attributes.
        /// </summary>
        public ListView(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
        }

        /// <summary>
        /// Creates the managed peer of a Java list.
        /// </summary>
        protected ListView(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        /// <summary>
        /// The adapter of the list.
        /// </summary>
        public override IListAdapter Adapter
        {
            get
            {
                return base.Adapter;
            }
            set
            {
                base.Adapter = value;
            }
        }
    }
}
