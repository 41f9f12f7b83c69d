// Stand-in for Android.Widget.BaseExpandableListAdapter: base of expandable list adapters; tells its observers
// when the data changes.
using System;
using System.Collections.Generic;
using Android.Database;
using Android.Runtime;
using Android.Views;

namespace Android.Widget
{
    /// <summary>
    /// Base of expandable list adapters.
    /// </summary>
    public abstract class BaseExpandableListAdapter : Java.Lang.Object, IExpandableListAdapter
    {
        private readonly List<DataSetObserver> observers = new List<DataSetObserver>();

        /// <summary>
        /// Creates the adapter.
        /// </summary>
        protected BaseExpandableListAdapter()
        {
        }

        /// <summary>
        /// Creates the managed peer of a Java adapter.
        /// </summary>
        protected BaseExpandableListAdapter(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        /// <summary>Number of groups.</summary>
        public abstract int GroupCount { get; }

        /// <summary>True when ids stay the same when the data changes.</summary>
        public abstract bool HasStableIds { get; }

        /// <summary>Number of children of the group.</summary>
        public abstract int GetChildrenCount(int groupPosition);

        /// <summary>The group.</summary>
        public abstract Java.Lang.Object GetGroup(int groupPosition);

        /// <summary>The child of the group.</summary>
        public abstract Java.Lang.Object GetChild(int groupPosition, int childPosition);

        /// <summary>Id of the group.</summary>
        public abstract long GetGroupId(int groupPosition);

        /// <summary>Id of the child.</summary>
        public abstract long GetChildId(int groupPosition, int childPosition);

        /// <summary>The view of the group.</summary>
        public abstract View GetGroupView(int groupPosition, bool isExpanded, View convertView, ViewGroup parent);

        /// <summary>The view of the child.</summary>
        public abstract View GetChildView(int groupPosition, int childPosition, bool isLastChild, View convertView, ViewGroup parent);

        /// <summary>Whether the child can be chosen.</summary>
        public abstract bool IsChildSelectable(int groupPosition, int childPosition);

        /// <summary>Starts telling the observer about changes.</summary>
        public virtual void RegisterDataSetObserver(DataSetObserver observer)
        {
            observers.Add(observer);
        }

        /// <summary>Stops telling the observer about changes.</summary>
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
