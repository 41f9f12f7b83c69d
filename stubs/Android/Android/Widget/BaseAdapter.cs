// Stand-in for Android.Widget.BaseAdapter: the common base of list adapters; tells its observers when the data
// changes.
using System;
using System.Collections.Generic;
using Android.Database;
using Android.Runtime;
using Android.Views;

namespace Android.Widget
{
    /// <summary>
    /// Base of list and spinner adapters.
    /// </summary>
    public abstract class BaseAdapter : Java.Lang.Object, IListAdapter, ISpinnerAdapter
    {
        private readonly List<DataSetObserver> observers = new List<DataSetObserver>();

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
        /// Number of items.
        /// </summary>
        public abstract int Count { get; }

        /// <summary>
        /// True when there is no item.
        /// </summary>
        public virtual bool IsEmpty
        {
            get
            {
                return Count == 0;
            }
        }

        /// <summary>
        /// The item at the position.
        /// </summary>
        public abstract Java.Lang.Object GetItem(int position);

        /// <summary>
        /// Id of the item at the position.
        /// </summary>
        public abstract long GetItemId(int position);

        /// <summary>
        /// The view showing the item at the position.
        /// </summary>
        public abstract View GetView(int position, View convertView, ViewGroup parent);

        /// <summary>
        /// The drop-down view of the item (the item view by default).
        /// </summary>
        public virtual View GetDropDownView(int position, View convertView, ViewGroup parent)
        {
            return GetView(position, convertView, parent);
        }

        /// <summary>
        /// Whether the item can be chosen (all by default).
        /// </summary>
        public virtual bool IsEnabled(int position)
        {
            return true;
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

        /// <summary>
        /// Tells the observers that the data changed.
        /// </summary>
        public virtual void NotifyDataSetChanged()
        {
            foreach (DataSetObserver observer in observers.ToArray())
                observer.OnChanged();
        }

        /// <summary>
        /// Tells the observers that the data is no longer valid.
        /// </summary>
        public virtual void NotifyDataSetInvalidated()
        {
            foreach (DataSetObserver observer in observers.ToArray())
                observer.OnInvalidated();
        }
    }
}
