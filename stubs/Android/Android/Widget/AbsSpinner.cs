// Stand-in for Android.Widget.AbsSpinner: base of the drop-down pickers; shows the selected item, which is the
// first one as soon as the adapter has items.
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
    /// <summary>
    /// A picker showing its selected item.
    /// </summary>
    public abstract class AbsSpinner : AdapterView<ISpinnerAdapter>
    {
        /// <summary>
        /// Creates the picker in the context.
        /// </summary>
        protected AbsSpinner(Context context)
            : base(context)
        {
        }

        /// <summary>
        /// Creates the picker from layout attributes.
        /// </summary>
        protected AbsSpinner(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
        }

        /// <summary>
        /// Creates the managed peer of a Java picker.
        /// </summary>
        protected AbsSpinner(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        /// <summary>
        /// The adapter of the picker.
        /// </summary>
        public override ISpinnerAdapter Adapter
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

        /// <summary>
        /// View of the selected item.
        /// </summary>
        public override View SelectedView
        {
            get
            {
                return GetChildAt(0);
            }
        }

        /// <summary>
        /// Selects the item at the position.
        /// </summary>
        public override void SetSelection(int position)
        {
            base.SetSelection(position);
        }

        /// <summary>
        /// Shows the selected item's view (the first item when nothing is selected yet).
        /// </summary>
        protected override void DataChanged()
        {
            if (SelectedItemPosition >= Count)
                base.SetSelection(Count == 0 ? InvalidPosition : Count - 1);
            OnSelectionChanged();
            if (SelectedItemPosition == InvalidPosition && Count > 0)
                SetSelection(0);
        }

        /// <summary>
        /// Replaces the shown view by the selected item's.
        /// </summary>
        protected override void OnSelectionChanged()
        {
            RemoveAllViews();
            if (SelectedItemPosition != InvalidPosition && SelectedItemPosition < Count)
                AddView(Adapter.GetView(SelectedItemPosition, null, this));
        }
    }
}
