// Stand-in for MvvmCross.Platforms.Android.Binding.Views.MvxSpinner (MvvmCross Android binding).
using System;
using System.Collections;
using System.Windows.Input;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Widget;
using MvvmCross.Binding.Attributes;

namespace MvvmCross.Platforms.Android.Binding.Views
{
    /// <summary>
    /// A spinner over a bound list (ItemsSource) with item and drop-down templates from the layout
    /// (MvxItemTemplate, MvxDropDownItemTemplate); HandleItemSelected runs with the selected item.
    /// </summary>
    public class MvxSpinner : Spinner
    {
        /// <summary>A spinner with an MvxAdapter.</summary>
        public MvxSpinner(Context context, IAttributeSet attrs) : this(context, attrs, new MvxAdapter(context))
        {
        }

        /// <summary>A spinner with the adapter, its templates read from the layout.</summary>
        public MvxSpinner(Context context, IAttributeSet attrs, IMvxAdapter adapter) : base(context, attrs)
        {
            if (adapter != null)
            {
                adapter.ItemTemplateId = MvxAttributeHelpers.ReadListItemTemplateId(context, attrs);
                adapter.DropDownItemTemplateId = MvxAttributeHelpers.ReadDropDownListItemTemplateId(context, attrs);
                Adapter = adapter;
            }
            ItemSelected += OnItemSelected;
        }

        /// <summary>The managed peer of a Java spinner.</summary>
        protected MvxSpinner(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        /// <summary>The adapter; a new one takes over the old one's items and templates.</summary>
        public new IMvxAdapter Adapter
        {
            get
            {
                return base.Adapter as IMvxAdapter;
            }
            set
            {
                var existing = Adapter;
                if (existing == value)
                {
                    return;
                }
                if (existing != null && value != null)
                {
                    value.ItemsSource = existing.ItemsSource;
                    value.ItemTemplateId = existing.ItemTemplateId;
                    value.DropDownItemTemplateId = existing.DropDownItemTemplateId;
                }
                base.Adapter = value;
            }
        }

        /// <summary>The items.</summary>
        [MvxSetToNullAfterBinding]
        public IEnumerable ItemsSource
        {
            get
            {
                return Adapter.ItemsSource;
            }
            set
            {
                Adapter.ItemsSource = value;
            }
        }

        /// <summary>Layout of the shown item.</summary>
        public int ItemTemplateId
        {
            get
            {
                return Adapter.ItemTemplateId;
            }
            set
            {
                Adapter.ItemTemplateId = value;
            }
        }

        /// <summary>Layout of a drop-down row.</summary>
        public int DropDownItemTemplateId
        {
            get
            {
                return Adapter.DropDownItemTemplateId;
            }
            set
            {
                Adapter.DropDownItemTemplateId = value;
            }
        }

        /// <summary>Runs with the item the user selects (when it can execute).</summary>
        public ICommand HandleItemSelected { get; set; }

        private void OnItemSelected(object sender, ItemSelectedEventArgs e)
        {
            var item = Adapter?.GetRawItem(e.Position);
            if (HandleItemSelected == null || item == null || !HandleItemSelected.CanExecute(item))
            {
                return;
            }
            HandleItemSelected.Execute(item);
        }
    }
}
