// Stand-in for Android.Widget.ExpandableListView: a list of groups whose children show when the group is
// expanded. Its children are, in order, each group's view followed by its children's views when expanded; a
// "flat position" is an index in that order.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Database;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
    /// <summary>
    /// A two-level list.
    /// </summary>
    public class ExpandableListView : ListView
    {
        private const long PackedPositionValueNull = 0x00000000FFFFFFFFL;

        private readonly HashSet<int> expanded = new HashSet<int>();
        private readonly List<long> flatPositions = new List<long>();
        private readonly Observer observer;
        private IExpandableListAdapter expandableAdapter;
        private bool rebuilding;
        private bool dirty;

        /// <summary>
        /// Creates the list in the context.
        /// </summary>
        public ExpandableListView(Context context)
            : base(context)
        {
            observer = new Observer(this);
        }

        /// <summary>
        /// Creates the list from layout attributes.
        /// </summary>
        public ExpandableListView(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
            observer = new Observer(this);
        }

        /// <summary>
        /// Creates the managed peer of a Java list.
        /// </summary>
        protected ExpandableListView(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
            observer = new Observer(this);
        }

        /// <summary>
        /// Raised when a group is clicked; unless a listener sets Handled, the group then expands or collapses.
        /// </summary>
        public event EventHandler<GroupClickEventArgs> GroupClick;

        /// <summary>
        /// Raised when a child is clicked.
        /// </summary>
        public event EventHandler<ChildClickEventArgs> ChildClick;

        /// <summary>
        /// The adapter of the groups and children.
        /// </summary>
        public virtual IExpandableListAdapter ExpandableListAdapter
        {
            get
            {
                return expandableAdapter;
            }
        }

        /// <summary>
        /// Sets the adapter of the groups and children.
        /// </summary>
        public virtual void SetAdapter(IExpandableListAdapter adapter)
        {
            expandableAdapter?.UnregisterDataSetObserver(observer);
            expandableAdapter = adapter;
            expandableAdapter?.RegisterDataSetObserver(observer);
            expanded.Clear();
            DataChanged();
        }

        /// <summary>
        /// True when the group shows its children.
        /// </summary>
        public virtual bool IsGroupExpanded(int groupPosition)
        {
            return expanded.Contains(groupPosition);
        }

        /// <summary>
        /// Shows the group's children; false when it already did.
        /// </summary>
        public virtual bool ExpandGroup(int groupPosition, bool animate)
        {
            if (!expanded.Add(groupPosition))
                return false;
            DataChanged();
            return true;
        }

        /// <summary>
        /// Hides the group's children; false when they were hidden.
        /// </summary>
        public virtual bool CollapseGroup(int groupPosition)
        {
            if (!expanded.Remove(groupPosition))
                return false;
            DataChanged();
            return true;
        }

        /// <summary>
        /// Packed position (group and child) of the flat position.
        /// </summary>
        public virtual long GetExpandableListPosition(int flatListPosition)
        {
            return flatListPosition >= 0 && flatListPosition < flatPositions.Count ? flatPositions[flatListPosition] : PackedPositionValueNull;
        }

        /// <summary>
        /// Flat position of the packed position, or -1.
        /// </summary>
        public virtual int GetFlatListPosition(long packedPosition)
        {
            return flatPositions.IndexOf(packedPosition);
        }

        /// <summary>
        /// Packed position of a group.
        /// </summary>
        public static long GetPackedPositionForGroup(int groupPosition)
        {
            return ((long)groupPosition & 0x7FFFFFFF) << 32;
        }

        /// <summary>
        /// Packed position of a child.
        /// </summary>
        public static long GetPackedPositionForChild(int groupPosition, int childPosition)
        {
            return unchecked((long)0x8000000000000000UL) | (((long)groupPosition & 0x7FFFFFFF) << 32) | ((long)childPosition & 0xFFFFFFFF);
        }

        /// <summary>
        /// Kind of a packed position.
        /// </summary>
        public static PackedPositionType GetPackedPositionType(long packedPosition)
        {
            if (packedPosition == PackedPositionValueNull)
                return PackedPositionType.Null;
            return (packedPosition & unchecked((long)0x8000000000000000UL)) != 0 ? PackedPositionType.Child : PackedPositionType.Group;
        }

        /// <summary>
        /// Group of a packed position, or -1.
        /// </summary>
        public static int GetPackedPositionGroup(long packedPosition)
        {
            return packedPosition == PackedPositionValueNull ? -1 : (int)((packedPosition >> 32) & 0x7FFFFFFF);
        }

        /// <summary>
        /// Child of a packed position, or -1 for a group.
        /// </summary>
        public static int GetPackedPositionChild(long packedPosition)
        {
            return GetPackedPositionType(packedPosition) == PackedPositionType.Child ? (int)(packedPosition & 0xFFFFFFFF) : -1;
        }

        /// <summary>
        /// Clicks the row at the flat position: a group raises GroupClick (then expands or collapses unless
        /// handled), a child raises ChildClick.
        /// </summary>
        public override bool PerformItemClick(View view, int position, long id)
        {
            long packed = GetExpandableListPosition(position);
            int group = GetPackedPositionGroup(packed);
            if (GetPackedPositionType(packed) == PackedPositionType.Child)
            {
                int child = GetPackedPositionChild(packed);
                EventHandler<ChildClickEventArgs> childHandler = ChildClick;
                if (childHandler == null)
                    return false;
                ChildClickEventArgs childArgs = new ChildClickEventArgs(true, this, view, group, child, expandableAdapter.GetChildId(group, child));
                childHandler(this, childArgs);
                return childArgs.Handled;
            }
            EventHandler<GroupClickEventArgs> groupHandler = GroupClick;
            GroupClickEventArgs args = new GroupClickEventArgs(groupHandler != null, this, view, group, expandableAdapter.GetGroupId(group));
            groupHandler?.Invoke(this, args);
            if (args.Handled)
                return true;
            if (IsGroupExpanded(group))
                CollapseGroup(group);
            else
                ExpandGroup(group, true);
            return true;
        }

        /// <summary>
        /// Long-presses the row at the flat position; the id given to listeners is its packed position.
        /// </summary>
        public override bool PerformItemLongClick(View view, int position, long id)
        {
            return base.PerformItemLongClick(view, position, GetExpandableListPosition(position));
        }

        /// <summary>
        /// Rebuilds the rows from the groups and the expanded groups' children (once more when a group is
        /// expanded or collapsed while the rows are built).
        /// </summary>
        protected override void DataChanged()
        {
            if (rebuilding)
            {
                dirty = true;
                return;
            }
            rebuilding = true;
            try
            {
                do
                {
                    dirty = false;
                    Rebuild();
                }
                while (dirty);
            }
            finally
            {
                rebuilding = false;
            }
        }

        private void Rebuild()
        {
            RemoveAllViews();
            flatPositions.Clear();
            if (expandableAdapter == null)
                return;
            for (int group = 0; group < expandableAdapter.GroupCount; group++)
            {
                bool isExpanded = expanded.Contains(group);
                flatPositions.Add(GetPackedPositionForGroup(group));
                AddView(expandableAdapter.GetGroupView(group, isExpanded, null, this));
                if (!isExpanded)
                    continue;
                int count = expandableAdapter.GetChildrenCount(group);
                for (int child = 0; child < count; child++)
                {
                    flatPositions.Add(GetPackedPositionForChild(group, child));
                    AddView(expandableAdapter.GetChildView(group, child, child == count - 1, null, this));
                }
            }
        }

        private sealed class Observer : DataSetObserver
        {
            private readonly ExpandableListView owner;

            public Observer(ExpandableListView owner)
            {
                this.owner = owner;
            }

            public override void OnChanged()
            {
                owner.DataChanged();
            }
        }

        /// <summary>
        /// A click on a group.
        /// </summary>
        public class GroupClickEventArgs : EventArgs
        {
            /// <summary>
            /// Creates the arguments.
            /// </summary>
            public GroupClickEventArgs(bool handled, ExpandableListView parent, View clickedView, int groupPosition, long id)
            {
                Handled = handled;
                Parent = parent;
                ClickedView = clickedView;
                GroupPosition = groupPosition;
                Id = id;
            }

            /// <summary>Whether a listener handled it (then the group does not toggle).</summary>
            public bool Handled { get; set; }

            /// <summary>The list.</summary>
            public ExpandableListView Parent { get; }

            /// <summary>The group's view.</summary>
            public View ClickedView { get; }

            /// <summary>The group's position.</summary>
            public int GroupPosition { get; }

            /// <summary>The group's id.</summary>
            public long Id { get; }
        }

        /// <summary>
        /// A click on a child.
        /// </summary>
        public class ChildClickEventArgs : EventArgs
        {
            /// <summary>
            /// Creates the arguments.
            /// </summary>
            public ChildClickEventArgs(bool handled, ExpandableListView parent, View clickedView, int groupPosition, int childPosition, long id)
            {
                Handled = handled;
                Parent = parent;
                ClickedView = clickedView;
                GroupPosition = groupPosition;
                ChildPosition = childPosition;
                Id = id;
            }

            /// <summary>Whether a listener handled it.</summary>
            public bool Handled { get; set; }

            /// <summary>The list.</summary>
            public ExpandableListView Parent { get; }

            /// <summary>The child's view.</summary>
            public View ClickedView { get; }

            /// <summary>The group's position.</summary>
            public int GroupPosition { get; }

            /// <summary>The child's position.</summary>
            public int ChildPosition { get; }

            /// <summary>The child's id.</summary>
            public long Id { get; }
        }
    }
}
