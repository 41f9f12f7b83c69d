// Stand-in for AndroidX.RecyclerView.Widget.RecyclerView: a list whose rows are view holders made and bound by
// its adapter. Every row is made (nothing scrolls here) and the rows are made again when the adapter reports a
// change; the old holders are given back to the adapter as recycled.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace AndroidX.RecyclerView.Widget
{
    /// <summary>
    /// A list of rows made by an adapter.
    /// </summary>
    public class RecyclerView : ViewGroup
    {
        private readonly List<ViewHolder> holders = new List<ViewHolder>();
        private readonly List<ItemDecoration> decorations = new List<ItemDecoration>();
        private readonly Observer observer;
        private Adapter adapter;
        private LayoutManager layoutManager;

        /// <summary>
        /// Creates the list in the context.
        /// </summary>
        public RecyclerView(Context context)
            : base(context)
        {
            observer = new Observer(this);
        }

        /// <summary>
        /// Creates the list from layout attributes.
        /// </summary>
        public RecyclerView(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
            observer = new Observer(this);
        }

        /// <summary>
        /// Creates the list from layout attributes and a default style.
        /// </summary>
        public RecyclerView(Context context, IAttributeSet attrs, int defStyle)
            : this(context, attrs)
        {
        }

        /// <summary>
        /// Creates the managed peer of a Java list.
        /// </summary>
        protected RecyclerView(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
            observer = new Observer(this);
        }

        /// <summary>
        /// Number of decorations.
        /// </summary>
        public int ItemDecorationCount
        {
            get
            {
                return decorations.Count;
            }
        }

        /// <summary>
        /// Position the list was last scrolled to, or -1.
        /// </summary>
        public int ScrolledToPosition { get; private set; } = -1;

        /// <summary>
        /// The adapter, or null.
        /// </summary>
        public virtual Adapter GetAdapter()
        {
            return adapter;
        }

        /// <summary>
        /// Sets the adapter and makes the rows.
        /// </summary>
        public virtual void SetAdapter(Adapter newAdapter)
        {
            adapter?.UnregisterAdapterDataObserver(observer);
            adapter = newAdapter;
            adapter?.RegisterAdapterDataObserver(observer);
            Rebuild();
        }

        /// <summary>
        /// The layout manager, or null.
        /// </summary>
        public virtual LayoutManager GetLayoutManager()
        {
            return layoutManager;
        }

        /// <summary>
        /// Sets the layout manager.
        /// </summary>
        public virtual void SetLayoutManager(LayoutManager layout)
        {
            layoutManager = layout;
        }

        /// <summary>
        /// Adds a decoration (divider, touch helper, ...).
        /// </summary>
        public void AddItemDecoration(ItemDecoration decor)
        {
            decorations.Add(decor);
        }

        /// <summary>
        /// Removes a decoration.
        /// </summary>
        public void RemoveItemDecoration(ItemDecoration decor)
        {
            decorations.Remove(decor);
        }

        /// <summary>
        /// The decoration at the index.
        /// </summary>
        public ItemDecoration GetItemDecorationAt(int index)
        {
            return decorations[index];
        }

        /// <summary>
        /// Scrolls so that the position shows.
        /// </summary>
        public virtual void ScrollToPosition(int position)
        {
            ScrolledToPosition = position;
        }

        /// <summary>
        /// The holder of the row at the adapter position, or null.
        /// </summary>
        public ViewHolder FindViewHolderForAdapterPosition(int position)
        {
            return holders.Find(h => h.AdapterPosition == position);
        }

        /// <summary>
        /// The holder of a row view.
        /// </summary>
        public ViewHolder GetChildViewHolder(View child)
        {
            return holders.Find(h => h.ItemView == child);
        }

        /// <summary>
        /// Row layout parameters for a layout element's attributes.
        /// </summary>
        public override ViewGroup.LayoutParams GenerateLayoutParams(IAttributeSet attrs)
        {
            return new LayoutParams(Context, attrs);
        }

        /// <summary>
        /// Content-sized rows.
        /// </summary>
        protected override ViewGroup.LayoutParams GenerateDefaultLayoutParams()
        {
            return new LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);
        }

        /// <summary>
        /// True for row layout parameters.
        /// </summary>
        protected override bool CheckLayoutParams(ViewGroup.LayoutParams p)
        {
            return p is LayoutParams;
        }

        /// <summary>
        /// Row layout parameters copied from others.
        /// </summary>
        protected override ViewGroup.LayoutParams GenerateLayoutParams(ViewGroup.LayoutParams p)
        {
            return new LayoutParams(p);
        }

        private void Rebuild()
        {
            foreach (ViewHolder old in holders)
            {
                old.AdapterPosition = -1;
                adapter?.OnViewRecycled(old);
            }
            holders.Clear();
            RemoveAllViews();
            if (adapter == null)
                return;
            for (int position = 0; position < adapter.ItemCount; position++)
            {
                int viewType = adapter.GetItemViewType(position);
                ViewHolder holder = adapter.OnCreateViewHolder(this, viewType);
                holder.ItemViewType = viewType;
                holder.AdapterPosition = position;
                adapter.OnBindViewHolder(holder, position);
                holders.Add(holder);
                if (holder.ItemView.Parent == null)
                    AddView(holder.ItemView);
            }
        }

        private sealed class Observer : AdapterDataObserver
        {
            private readonly RecyclerView owner;

            public Observer(RecyclerView owner)
            {
                this.owner = owner;
            }

            public override void OnChanged()
            {
                owner.Rebuild();
            }
        }

        /// <summary>
        /// Makes and binds the rows.
        /// </summary>
        public abstract class Adapter : Java.Lang.Object
        {
            private readonly List<AdapterDataObserver> observers = new List<AdapterDataObserver>();

            /// <summary>
            /// Creates the adapter.
            /// </summary>
            protected Adapter()
            {
            }

            /// <summary>
            /// Creates the managed peer of a Java adapter.
            /// </summary>
            protected Adapter(IntPtr javaReference, JniHandleOwnership transfer)
                : base(javaReference, transfer)
            {
            }

            /// <summary>
            /// Number of rows.
            /// </summary>
            public abstract int ItemCount { get; }

            /// <summary>
            /// Makes the holder of a row of the view type.
            /// </summary>
            public abstract ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType);

            /// <summary>
            /// Shows the item of the position in the holder.
            /// </summary>
            public abstract void OnBindViewHolder(ViewHolder holder, int position);

            /// <summary>
            /// View type of the row (0 by default).
            /// </summary>
            public virtual int GetItemViewType(int position)
            {
                return 0;
            }

            /// <summary>
            /// Id of the row (-1 when ids are not stable).
            /// </summary>
            public virtual long GetItemId(int position)
            {
                return -1;
            }

            /// <summary>
            /// A holder is no longer used.
            /// </summary>
            public virtual void OnViewRecycled(Java.Lang.Object holder)
            {
            }

            /// <summary>
            /// Starts telling the observer about changes.
            /// </summary>
            public void RegisterAdapterDataObserver(AdapterDataObserver observer)
            {
                observers.Add(observer);
            }

            /// <summary>
            /// Stops telling the observer about changes.
            /// </summary>
            public void UnregisterAdapterDataObserver(AdapterDataObserver observer)
            {
                observers.Remove(observer);
            }

            /// <summary>
            /// Every row may have changed.
            /// </summary>
            public void NotifyDataSetChanged()
            {
                Notify(o => o.OnChanged());
            }

            /// <summary>
            /// A row changed.
            /// </summary>
            public void NotifyItemChanged(int position)
            {
                Notify(o => o.OnItemRangeChanged(position, 1));
            }

            /// <summary>
            /// Rows changed.
            /// </summary>
            public void NotifyItemRangeChanged(int positionStart, int itemCount)
            {
                Notify(o => o.OnItemRangeChanged(positionStart, itemCount));
            }

            /// <summary>
            /// A row was inserted.
            /// </summary>
            public void NotifyItemInserted(int position)
            {
                Notify(o => o.OnItemRangeInserted(position, 1));
            }

            /// <summary>
            /// Rows were inserted.
            /// </summary>
            public void NotifyItemRangeInserted(int positionStart, int itemCount)
            {
                Notify(o => o.OnItemRangeInserted(positionStart, itemCount));
            }

            /// <summary>
            /// A row was removed.
            /// </summary>
            public void NotifyItemRemoved(int position)
            {
                Notify(o => o.OnItemRangeRemoved(position, 1));
            }

            /// <summary>
            /// Rows were removed.
            /// </summary>
            public void NotifyItemRangeRemoved(int positionStart, int itemCount)
            {
                Notify(o => o.OnItemRangeRemoved(positionStart, itemCount));
            }

            /// <summary>
            /// A row moved.
            /// </summary>
            public void NotifyItemMoved(int fromPosition, int toPosition)
            {
                Notify(o => o.OnItemRangeMoved(fromPosition, toPosition, 1));
            }

            private void Notify(Action<AdapterDataObserver> call)
            {
                foreach (AdapterDataObserver observer in observers.ToArray())
                    call(observer);
            }
        }

        /// <summary>
        /// Told about an adapter's changes; each kind of change counts as a full change unless overridden.
        /// </summary>
        public abstract class AdapterDataObserver : Java.Lang.Object
        {
            /// <summary>Every row may have changed.</summary>
            public virtual void OnChanged()
            {
            }

            /// <summary>Rows changed.</summary>
            public virtual void OnItemRangeChanged(int positionStart, int itemCount)
            {
                OnChanged();
            }

            /// <summary>Rows were inserted.</summary>
            public virtual void OnItemRangeInserted(int positionStart, int itemCount)
            {
                OnChanged();
            }

            /// <summary>Rows were removed.</summary>
            public virtual void OnItemRangeRemoved(int positionStart, int itemCount)
            {
                OnChanged();
            }

            /// <summary>Rows moved.</summary>
            public virtual void OnItemRangeMoved(int fromPosition, int toPosition, int itemCount)
            {
                OnChanged();
            }
        }

        /// <summary>
        /// A row's view and its place in the list.
        /// </summary>
        public abstract class ViewHolder : Java.Lang.Object
        {
            /// <summary>
            /// A holder of the row view.
            /// </summary>
            protected ViewHolder(View itemView)
            {
                ItemView = itemView ?? throw new ArgumentNullException(nameof(itemView));
            }

            /// <summary>
            /// Creates the managed peer of a Java holder.
            /// </summary>
            protected ViewHolder(IntPtr javaReference, JniHandleOwnership transfer)
                : base(javaReference, transfer)
            {
            }

            /// <summary>The row view.</summary>
            public View ItemView { get; }

            /// <summary>Position of the row in the adapter, or -1.</summary>
            public int AdapterPosition { get; internal set; } = -1;

            /// <summary>Position of the row in the adapter, or -1.</summary>
            public int BindingAdapterPosition
            {
                get
                {
                    return AdapterPosition;
                }
            }

            /// <summary>Position of the row in the list.</summary>
            public int LayoutPosition
            {
                get
                {
                    return AdapterPosition;
                }
            }

            /// <summary>View type of the row.</summary>
            public int ItemViewType { get; internal set; }
        }

        /// <summary>
        /// Draws over or under the rows.
        /// </summary>
        public abstract class ItemDecoration : Java.Lang.Object
        {
            /// <summary>
            /// Creates the decoration.
            /// </summary>
            protected ItemDecoration()
            {
            }

            /// <summary>
            /// Creates the managed peer of a Java decoration.
            /// </summary>
            protected ItemDecoration(IntPtr javaReference, JniHandleOwnership transfer)
                : base(javaReference, transfer)
            {
            }

            /// <summary>
            /// Draws under the rows.
            /// </summary>
            public virtual void OnDraw(Canvas c, RecyclerView parent, State state)
            {
            }

            /// <summary>
            /// Draws over the rows.
            /// </summary>
            public virtual void OnDrawOver(Canvas c, RecyclerView parent, State state)
            {
            }
        }

        /// <summary>
        /// State of the list passed to decorations.
        /// </summary>
        public class State : Java.Lang.Object
        {
        }

        /// <summary>
        /// Places the rows.
        /// </summary>
        public abstract class LayoutManager : Java.Lang.Object
        {
        }

        /// <summary>
        /// Size and margins of a row.
        /// </summary>
        public new class LayoutParams : MarginLayoutParams
        {
            /// <summary>
            /// Parameters of the size.
            /// </summary>
            public LayoutParams(int width, int height)
                : base(width, height)
            {
            }

            /// <summary>
            /// Parameters read from the layout attributes.
            /// </summary>
            public LayoutParams(Context c, IAttributeSet attrs)
                : base(c, attrs)
            {
            }

            /// <summary>
            /// A copy of other parameters.
            /// </summary>
            public LayoutParams(ViewGroup.LayoutParams source)
                : base(source)
            {
            }
        }
    }
}
