// Stand-in for Xamarin.Android's Android.Widget.BaseAdapter<T>: an adapter with typed items.
using System;
using Android.Runtime;

namespace Android.Widget
{
    /// <summary>
    /// An adapter whose items are of type T.
    /// </summary>
    public abstract class BaseAdapter<T> : BaseAdapter
    {
        /// <summary>
        /// Creates the adapter.
        /// </summary>
        protected BaseAdapter()
        {
        }

        /// <summary>
        /// Creates the managed peer of a Java adapter.
        /// </summary>
        protected BaseAdapter(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        /// <summary>
        /// The item at the position.
        /// </summary>
        public abstract T this[int position] { get; }

        /// <summary>
        /// The item at the position, as a Java object.
        /// </summary>
        public override Java.Lang.Object GetItem(int position)
        {
            return JavaObject.Wrap(this[position]);
        }
    }
}
