/*
 * Routes Android touch events on lists to MvvmCross ICommands. GmExpandableListView builds its
 * adapter in the constructor and reads the group and item templates from XML attributes. It
 * attaches each native click handler lazily, the first time a matching command is set. Group
 * clicks toggle expansion for groups that have children and run the command only for childless
 * groups. The two sealed subclasses only supply their own adapter types.
 * Swipe2DismissTouchHelperCallback allows a left swipe only on rows whose data can be deleted, and
 * SimpleDividerItemDecoration draws a divider below each visible child.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Input;
using Android.Content;
using Android.Graphics;
using Android.Provider;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using MvvmCross.Binding.Attributes;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Binding.Views;
using CyveRo.Mobile.Core.UIHelper;
using CyveRo.Mobile.Core.ViewModels.Common;
using CyveRo.Mobile.Droid.Adapters;
using CyveRo.Mobile.Droid.CustomControls;

namespace CyveRo.Mobile.Droid.CustomControls
{
    [global::Android.Runtime.Register("jalsario.gmao.mobile.droid.customcontrols.GmExpandableListView")]
    public class GmExpandableListView : ExpandableListView
    {
        #region Fields

        private ICommand _groupClick;
        /// <summary>
        /// Set once the native GroupClick handler is attached, so repeated command assignments
        /// never subscribe it twice.
        /// </summary>
        private bool _groupClickOverloaded;

        /// <summary>
        /// Has no flag of its own. It shares the long-click subscription with ItemLongClick,
        /// because one native ItemLongClick event serves both groups and children.
        /// </summary>
        private ICommand _groupLongClick;

        private ICommand _itemClick;
        private bool _itemClickOverloaded;

        private ICommand _itemLongClick;
        private bool _itemLongClickOverloaded;

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// XML constructor: creates a GmExpandableListAdapter on this context and hands it to the
        /// three-argument constructor.
        /// </summary>
        public GmExpandableListView(Context context, Android.Util.IAttributeSet attrs)
            : this(context, attrs, new GmExpandableListAdapter(context))
        {
        }

        public GmExpandableListView(Context context, Android.Util.IAttributeSet attrs, GmExpandableListAdapter adapter)
            : base(context, attrs)
        {
            // With a null adapter the view gets no adapter and no templates, and group clicks are
            // not hooked.
            if (adapter == null)
            {
                return;
            }

            var templateGroupId = MvxAttributeHelpers.ReadGroupItemTemplateId(context, attrs);
            var templateItemId = MvxAttributeHelpers.ReadListItemTemplateId(context, attrs);

            // The adapter is set before its template ids are assigned, so the ThisAdapter-based
            // properties resolve to it from here on.
            this.SetAdapter(adapter);

            adapter.GroupTemplateId = templateGroupId;
            adapter.ItemTemplateId = templateItemId;

            // Group clicks are hooked before any GroupClick command exists, so tapping a group
            // with children toggles it even without a binding.
            this.EnsureGroupClickOverloaded();
        }

        /// <summary>
        /// JNI constructor: attaches no adapter and no handlers.
        /// </summary>
        public GmExpandableListView(IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        #endregion

        #region Public Properties

        public new ICommand GroupClick
        {
            get { return _groupClick; }
            // Assigning null keeps the existing subscription. The handler then runs with no
            // command, and expansion toggling still works.
            set
            {
                _groupClick = value;
                if (_groupClick != null)
                {
                    this.EnsureGroupClickOverloaded();
                }
            }
        }

        public ICommand GroupLongClick
        {
            get { return _groupLongClick; }
            set
            {
                _groupLongClick = value;
                if (_groupLongClick != null)
                {
                    // Uses the shared long-click subscription. ItemOnLongClick decides between
                    // group and child by the packed position type.
                    this.EnsureItemLongClickOverloaded();
                }
            }
        }

        public int GroupTemplateId
        {
            // These pass-through properties need ThisAdapter to be non-null, which holds after the
            // XML constructors with a non-null adapter.
            get { return this.ThisAdapter.GroupTemplateId; }
            set { this.ThisAdapter.GroupTemplateId = value; }
        }

        public ICommand ItemClick
        {
            get { return _itemClick; }
            set
            {
                _itemClick = value;
                if (_itemClick != null)
                {
                    this.EnsureItemClickOverloaded();
                }
            }
        }

        public new ICommand ItemLongClick
        {
            get { return _itemLongClick; }
            set
            {
                _itemLongClick = value;
                if (_itemLongClick != null)
                {
                    this.EnsureItemLongClickOverloaded();
                }
            }
        }

        /// <summary>
        /// MvxSetToNullAfterBinding makes MvvmCross assign null when the binding is torn down,
        /// which clears the adapter's source.
        /// </summary>
        [MvxSetToNullAfterBinding]
        public IEnumerable ItemsSource
        {
            get { return this.ThisAdapter.ItemsSource; }
            set { this.ThisAdapter.ItemsSource = value; }
        }

        public int ItemTemplateId
        {
            get { return this.ThisAdapter.ItemTemplateId; }
            set { this.ThisAdapter.ItemTemplateId = value; }
        }

        /// <summary>
        /// The cast yields null if the list's adapter is not a GmExpandableListAdapter.
        /// </summary>
        private GmExpandableListAdapter ThisAdapter => this.ExpandableListAdapter as GmExpandableListAdapter;

        #endregion

        #region Methods

        protected override void Dispose(bool disposing)
        {
            // Detaches the three native handlers when the view is disposed from managed code.
            if (disposing)
            {
                base.GroupClick -= this.GroupOnClick;
                this.ChildClick -= this.ChildOnClick;
                base.ItemLongClick -= this.ItemOnLongClick;
            }
            base.Dispose(disposing);
        }

        private void ChildOnClick(object sender, ChildClickEventArgs e)
        {
            // Runs ItemClick with the raw item at the tapped group and child position.
            this.ExecuteCommandOnItem(this.ItemClick, e.GroupPosition, e.ChildPosition);
        }

        private void EnsureGroupClickOverloaded()
        {
            if (this._groupClickOverloaded)
            {
                return;
            }

            this._groupClickOverloaded = true;
            base.GroupClick += this.GroupOnClick;
        }

        private void EnsureItemClickOverloaded()
        {
            if (this._itemClickOverloaded)
            {
                return;
            }

            this._itemClickOverloaded = true;
            this.ChildClick += this.ChildOnClick;
        }

        private void EnsureItemLongClickOverloaded()
        {
            if (this._itemLongClickOverloaded)
            {
                return;
            }

            this._itemLongClickOverloaded = true;
            base.ItemLongClick += this.ItemOnLongClick;
        }

        private void ExecuteCommandOnGroup(ICommand command, int groupPosition)
        {
            // Only groups whose raw data is an ITableSection are handled. A click on any other
            // group data does nothing.
            if (!(this.ThisAdapter.GetRawGroup(groupPosition) is ITableSection data))
            {
                return;
            }

            // A group with children toggles expansion, mirrors the new state into IsCollapsed, and
            // never runs the command. Example: a collapsed group with two children expands and
            // IsCollapsed becomes false.
            if (data.Childs != null && data.Childs.Count > 0)
            {
                //group has child
                if (this.IsGroupExpanded(groupPosition))
                {
                    //collapse
                    this.CollapseGroup(groupPosition);
                    data.IsCollapsed = true;
                }
                else
                {
                    //expand
                    this.ExpandGroup(groupPosition, true);
                    data.IsCollapsed = false;
                }
                return;
            }
            //has no child
            if (command != null && command.CanExecute(data))
            {
                command.Execute(data);
            }
        }

        private void ExecuteCommandOnItem(ICommand command, int groupPosition, int position)
        {
            // A null command, a null item or a false CanExecute each skip execution silently.
            if (command == null)
            {
                return;
            }

            var data = this.ThisAdapter.GetRawItem(groupPosition, position);
            if (data == null)
            {
                return;
            }

            if (!command.CanExecute(data))
            {
                return;
            }

            command.Execute(data);
        }

        private void GroupOnClick(object sender, GroupClickEventArgs e)
        {
            this.ExecuteCommandOnGroup(this.GroupClick, e.GroupPosition);
        }

        private void ItemOnLongClick(object sender, AdapterView.ItemLongClickEventArgs e)
        {
            // The type (group or child) comes from e.Id read as a packed position. The group and
            // child indexes come from converting the flat list position into a packed position.
            var packedPos = ExpandableListView.GetPackedPositionType(e.Id);
            var packPosition = ((ExpandableListView)e.Parent).GetExpandableListPosition(e.Position);
            var groupPosition = ExpandableListView.GetPackedPositionGroup(packPosition);
            var childPosition = ExpandableListView.GetPackedPositionChild(packPosition);

            // Any other packed type falls through without action.
            switch (packedPos)
            {
                case PackedPositionType.Child:
                    this.ExecuteCommandOnItem(this.ItemLongClick, groupPosition, childPosition);
                    break;
                case PackedPositionType.Group:
                    this.ExecuteCommandOnGroup(this.GroupLongClick, groupPosition);
                    break;
            }
        }

        #endregion
    }

    /// <summary>
    /// Registered under a Java name so layouts can reference it. Its XML constructor supplies a
    /// WorkOrderRelatedFilesExpandableAdapter to the base list view.
    /// </summary>
    [global::Android.Runtime.Register("jalsario.gmao.mobile.droid.customcontrols.WorkOrderRelatedFilesExpandableListView")]
    public sealed class WorkOrderRelatedFilesExpandableListView : GmExpandableListView
    {
        public WorkOrderRelatedFilesExpandableListView(Context context, IAttributeSet attrs) : this(context, attrs,
            new WorkOrderRelatedFilesExpandableAdapter(context))
        {
        }

        public WorkOrderRelatedFilesExpandableListView(Context context, IAttributeSet attrs,
            WorkOrderRelatedFilesExpandableAdapter adapter) : base(context, attrs, adapter)
        {
        }
    }


    /// <summary>
    /// Like the related-files list, but with a WorkOrderTaskExpandableAdapter. It also keeps a JNI
    /// constructor, which attaches no adapter.
    /// </summary>
    [global::Android.Runtime.Register("jalsario.gmao.mobile.droid.customcontrols.WorkOrderTaskExpandableListView")]
    public sealed class WorkOrderTaskExpandableListView : GmExpandableListView
    {
        public WorkOrderTaskExpandableListView(Context context, IAttributeSet attrs)
            : this(context, attrs, new WorkOrderTaskExpandableAdapter(context))
        {
        }

        public WorkOrderTaskExpandableListView(Context context, IAttributeSet attrs, WorkOrderTaskExpandableAdapter adapter)
            : base(context, attrs, adapter)
        {
        }

        public WorkOrderTaskExpandableListView(IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }
    }

    public class Swipe2DismissTouchHelperCallback : ItemTouchHelper.SimpleCallback
    {
        public Swipe2DismissTouchHelperCallback(IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) { }

        /// <summary>
        /// Drag directions 0 and swipe direction Left: dragging is off, and only left swipes are
        /// allowed by default.
        /// </summary>
        public Swipe2DismissTouchHelperCallback() : base(0, ItemTouchHelper.Left)
        {

        }

        #region implemented abstract members of ItemTouchHelper.Callback

        /// <summary>
        /// Refines the default for each row. It returns 0, meaning no swipe, unless the holder is
        /// an MvxRecyclerViewHolder bound to an ISwipeToDeleteVMLine whose CanDelete() is true.
        /// </summary>
        public override int GetSwipeDirs(RecyclerView recyclerView, RecyclerView.ViewHolder viewHolder)
        {
            if (!(viewHolder is MvxRecyclerViewHolder holder))
                return 0;

            if (!(holder.DataContext is ISwipeToDeleteVMLine context))
                return 0;

            if (!context.CanDelete())
                return 0;

            return ItemTouchHelper.Left;
        }

        public override bool OnMove(RecyclerView recyclerView, RecyclerView.ViewHolder viewHolder, RecyclerView.ViewHolder target)
        {
            // Returning false rejects every drag reorder.
            return false;
        }

        public override void OnSwiped(RecyclerView.ViewHolder viewHolder, int direction)
        {
            if (viewHolder is MvxRecyclerViewHolder holder)
            {
                if (holder.DataContext is ISwipeToDeleteVMLine data)
                {
                    // CanDelete is checked again at swipe time. The delete runs only if
                    // DeleteCommand is non-null and CanExecute passes, with the line itself as the
                    // parameter.
                    if (!data.CanDelete())
                        return;

                    if (data.DeleteCommand != null && data.DeleteCommand.CanExecute(data))
                    {
                        data.DeleteCommand.Execute(data);
                    }
                }
            }
        }
        #endregion

    }

    public class SimpleDividerItemDecoration : RecyclerView.ItemDecoration
    {
        /// <summary>
        /// Loaded once in the constructor and reused for every child on every draw.
        /// </summary>
        Android.Graphics.Drawables.Drawable divider;

        public SimpleDividerItemDecoration(Context context)
        {
            divider = Helpers.ResourceHelper.GetDrawable(context, Resource.Drawable.line_divider);

        }

        /// <summary>
        /// Draws after the children, so dividers appear on top of them.
        /// </summary>
        public override void OnDrawOver(Canvas cValue, RecyclerView parent, RecyclerView.State state)
        {
            // The divider spans the parent's content width, inside its left and right padding.
            var left = parent.PaddingLeft;
            var right = parent.Width - parent.PaddingRight;

            var childCount = parent.ChildCount;
            for (int i = 0; i < childCount; i++)
            {
                View child = parent.GetChildAt(i);

                // The cast expects RecyclerView.LayoutParams, which the RecyclerView gives its
                // children.
                var layoutParams = (RecyclerView.LayoutParams)child.LayoutParameters;

                // Example: a child bottom of 200, a bottom margin of 8 and an intrinsic height of
                // 2 give divider bounds from 208 to 210.
                var top = child.Bottom + layoutParams.BottomMargin;
                var bottom = top + divider.IntrinsicHeight;

                divider.SetBounds(left, top, right, bottom);
                divider.Draw(cValue);
            }
        }
    }
}
