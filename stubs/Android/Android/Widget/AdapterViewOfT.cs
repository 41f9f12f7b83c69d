// Stand-in for Android.Widget.AdapterView<T>: an adapter view with a typed adapter.
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;

namespace Android.Widget
{
    /// <summary>
    /// An adapter view whose adapter is a T.
    /// </summary>
    public abstract class AdapterView<T> : AdapterView
        where T : class, IAdapter
    {
        private T adapter;

        /// <summary>
        /// Creates the view in the context.
        /// </summary>
        protected AdapterView(Context context)
            : base(context)
        {
        }

        /// <summary>
        /// Creates the view from layout attributes.
        /// </summary>
        protected AdapterView(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
        }

        /// <summary>
        /// Creates the managed peer of a Java view.
        /// </summary>
        protected AdapterView(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        /// <summary>
        /// The adapter; setting it rebuilds the item views.
        /// </summary>
        public virtual T Adapter
        {
            get
            {
                return adapter;
            }
            set
            {
                adapter = value;
                AdapterChanged();
            }
        }

        /// <summary>
        /// The adapter.
        /// </summary>
        protected override IAdapter RawAdapter
        {
            get
            {
                return adapter;
            }
        }
    }
}
