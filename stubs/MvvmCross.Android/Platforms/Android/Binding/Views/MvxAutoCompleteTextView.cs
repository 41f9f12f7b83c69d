// Stand-in for MvvmCross.Platforms.Android.Binding.Views.MvxAutoCompleteTextView (MvvmCross Android binding).
using System;
using System.Collections;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Widget;
using MvvmCross.Binding.Attributes;

namespace MvvmCross.Platforms.Android.Binding.Views
{
    /// <summary>
    /// An auto-complete field whose suggestions are the bound list (ItemsSource); the typed text is
    /// PartialText (the view model filters the list by it), the chosen suggestion is SelectedObject.
    /// </summary>
    public class MvxAutoCompleteTextView : AutoCompleteTextView
    {
        private object selectedObject;

        /// <summary>A field with an MvxFilteringAdapter.</summary>
        public MvxAutoCompleteTextView(Context context, IAttributeSet attrs) : this(context, attrs, new MvxFilteringAdapter(context))
        {
        }

        /// <summary>A field with the adapter, its item template read from the layout.</summary>
        public MvxAutoCompleteTextView(Context context, IAttributeSet attrs, MvxFilteringAdapter adapter) : base(context, attrs)
        {
            adapter.ItemTemplateId = MvxAttributeHelpers.ReadListItemTemplateId(context, attrs);
            Adapter = adapter;
            ItemClick += OnItemClick;
        }

        /// <summary>The managed peer of a Java field.</summary>
        protected MvxAutoCompleteTextView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        /// <summary>Raised when the typed text changed.</summary>
        public event EventHandler PartialTextChanged;

        /// <summary>Raised when a suggestion was chosen.</summary>
        public event EventHandler SelectedObjectChanged;

        /// <summary>The filtering adapter.</summary>
        public new MvxFilteringAdapter Adapter
        {
            get
            {
                return base.Adapter as MvxFilteringAdapter;
            }
            set
            {
                var existing = Adapter;
                if (existing == value)
                {
                    return;
                }
                if (existing != null)
                {
                    existing.PartialTextChanged -= OnAdapterPartialTextChanged;
                    if (value != null)
                    {
                        value.ItemsSource = existing.ItemsSource;
                        value.ItemTemplateId = existing.ItemTemplateId;
                    }
                }
                if (value != null)
                {
                    value.PartialTextChanged += OnAdapterPartialTextChanged;
                }
                base.Adapter = value;
            }
        }

        /// <summary>The suggestions.</summary>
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

        /// <summary>Layout of a suggestion row.</summary>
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

        /// <summary>The text typed so far.</summary>
        public string PartialText => Adapter?.PartialText;

        /// <summary>The chosen suggestion.</summary>
        public object SelectedObject
        {
            get
            {
                return selectedObject;
            }
            private set
            {
                if (!Equals(selectedObject, value))
                {
                    selectedObject = value;
                    SelectedObjectChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        private void OnItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            SelectedObject = Adapter?.GetRawItem(e.Position);
        }

        private void OnAdapterPartialTextChanged(object sender, EventArgs e)
        {
            PartialTextChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
