// Stand-in for Android.Widget.AdapterView: a view group whose children are the views of an adapter's items;
// it rebuilds them when the adapter's data changes and raises the item events.
using System;
using Android.Content;
using Android.Database;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
    /// <summary>
    /// Shows the items of an adapter.
    /// </summary>
    public abstract class AdapterView : ViewGroup
    {
        /// <summary>Position of no item.</summary>
        public const int InvalidPosition = -1;

        private readonly Observer observer;
        private IAdapter observed;

        /// <summary>
        /// Creates the view in the context.
        /// </summary>
        protected AdapterView(Context context)
            : base(context)
        {
            observer = new Observer(this);
        }

        /// <summary>
        /// Creates the view from layout attributes.
        /// </summary>
        protected AdapterView(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
            observer = new Observer(this);
        }

        /// <summary>
        /// Creates the managed peer of a Java view.
        /// </summary>
        protected AdapterView(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
            observer = new Observer(this);
        }

        /// <summary>
        /// Raised when an item is clicked.
        /// </summary>
        public event EventHandler<ItemClickEventArgs> ItemClick;

        /// <summary>
        /// Raised when an item is long-pressed.
        /// </summary>
        public event EventHandler<ItemLongClickEventArgs> ItemLongClick;

        /// <summary>
        /// Raised when the selected item changes.
        /// </summary>
        public event EventHandler<ItemSelectedEventArgs> ItemSelected;

        /// <summary>
        /// Number of items.
        /// </summary>
        public int Count
        {
            get
            {
                return RawAdapter?.Count ?? 0;
            }
        }

        /// <summary>
        /// Position of the selected item, or InvalidPosition.
        /// </summary>
        public virtual int SelectedItemPosition { get; private set; } = InvalidPosition;

        /// <summary>
        /// View of the selected item, or null.
        /// </summary>
        public virtual View SelectedView
        {
            get
            {
                return SelectedItemPosition == InvalidPosition ? null : ViewOfPosition(SelectedItemPosition);
            }
        }

        /// <summary>
        /// The adapter, whatever its kind.
        /// </summary>
        protected abstract IAdapter RawAdapter { get; }

        /// <summary>
        /// The item at the position.
        /// </summary>
        public Java.Lang.Object GetItemAtPosition(int position)
        {
            return RawAdapter?.GetItem(position);
        }

        /// <summary>
        /// Selects the item at the position and raises ItemSelected when it changed.
        /// </summary>
        public virtual void SetSelection(int position)
        {
            if (position == SelectedItemPosition)
                return;
            SelectedItemPosition = position;
            OnSelectionChanged();
            if (position != InvalidPosition)
                ItemSelected?.Invoke(this, new ItemSelectedEventArgs(this, SelectedView, position, RawAdapter.GetItemId(position)));
        }

        /// <summary>
        /// Clicks the item: raises ItemClick; true when a listener handled it.
        /// </summary>
        public virtual bool PerformItemClick(View view, int position, long id)
        {
            EventHandler<ItemClickEventArgs> handler = ItemClick;
            if (handler == null)
                return false;
            handler(this, new ItemClickEventArgs(this, view, position, id));
            return true;
        }

        /// <summary>
        /// Long-presses the item: raises ItemLongClick; true when a listener handled it.
        /// </summary>
        public virtual bool PerformItemLongClick(View view, int position, long id)
        {
            EventHandler<ItemLongClickEventArgs> handler = ItemLongClick;
            if (handler == null)
                return false;
            ItemLongClickEventArgs args = new ItemLongClickEventArgs(true, this, view, position, id);
            handler(this, args);
            return args.Handled;
        }

        /// <summary>
        /// Watches the new adapter and rebuilds the item views.
        /// </summary>
        protected void AdapterChanged()
        {
            observed?.UnregisterDataSetObserver(observer);
            observed = RawAdapter;
            observed?.RegisterDataSetObserver(observer);
            SelectedItemPosition = InvalidPosition;
            DataChanged();
        }

        /// <summary>
        /// Rebuilds the children from the adapter's items.
        /// </summary>
        protected virtual void DataChanged()
        {
            if (SelectedItemPosition >= Count)
                SelectedItemPosition = Count == 0 ? InvalidPosition : Count - 1;
            RemoveAllViews();
            IAdapter adapter = RawAdapter;
            for (int i = 0; i < Count; i++)
                AddView(adapter.GetView(i, null, this));
        }

        /// <summary>
        /// Called after the selection changed.
        /// </summary>
        protected virtual void OnSelectionChanged()
        {
        }

        /// <summary>
        /// The child view of the item at the position.
        /// </summary>
        protected virtual View ViewOfPosition(int position)
        {
            return GetChildAt(position);
        }

        private sealed class Observer : DataSetObserver
        {
            private readonly AdapterView owner;

            public Observer(AdapterView owner)
            {
                this.owner = owner;
            }

            public override void OnChanged()
            {
                owner.DataChanged();
            }

            public override void OnInvalidated()
            {
                owner.DataChanged();
            }
        }

        /// <summary>
        /// A click on an item.
        /// </summary>
        public class ItemClickEventArgs : EventArgs
        {
            /// <summary>
            /// Creates the arguments.
            /// </summary>
            public ItemClickEventArgs(AdapterView parent, View view, int position, long id)
            {
                Parent = parent;
                View = view;
                Position = position;
                Id = id;
            }

            /// <summary>The adapter view.</summary>
            public AdapterView Parent { get; }

            /// <summary>The item's view.</summary>
            public View View { get; }

            /// <summary>The item's position.</summary>
            public int Position { get; }

            /// <summary>The item's id.</summary>
            public long Id { get; }
        }

        /// <summary>
        /// A long press on an item.
        /// </summary>
        public class ItemLongClickEventArgs : EventArgs
        {
            /// <summary>
            /// Creates the arguments.
            /// </summary>
            public ItemLongClickEventArgs(bool handled, AdapterView parent, View view, int position, long id)
            {
                Handled = handled;
                Parent = parent;
                View = view;
                Position = position;
                Id = id;
            }

            /// <summary>Whether a listener handled it.</summary>
            public bool Handled { get; set; }

            /// <summary>The adapter view.</summary>
            public AdapterView Parent { get; }

            /// <summary>The item's view.</summary>
            public View View { get; }

            /// <summary>The item's position.</summary>
            public int Position { get; }

            /// <summary>The item's id.</summary>
            public long Id { get; }
        }

        /// <summary>
        /// A change of the selected item.
        /// </summary>
        public class ItemSelectedEventArgs : EventArgs
        {
            /// <summary>
            /// Creates the arguments.
            /// </summary>
            public ItemSelectedEventArgs(AdapterView parent, View view, int position, long id)
            {
                Parent = parent;
                View = view;
                Position = position;
                Id = id;
            }

            /// <summary>The adapter view.</summary>
            public AdapterView Parent { get; }

            /// <summary>The item's view.</summary>
            public View View { get; }

            /// <summary>The item's position.</summary>
            public int Position { get; }

            /// <summary>The item's id.</summary>
            public long Id { get; }
        }
    }
}
