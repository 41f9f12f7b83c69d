// Stand-in for Android.Widget.AutoCompleteTextView: a text field that filters its adapter's items as the user
// types (from Threshold characters on), shows those found and puts a chosen suggestion into the field.
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;

namespace Android.Widget
{
    /// <summary>
    /// A text field with suggestions.
    /// </summary>
    public class AutoCompleteTextView : EditText, Filter.IFilterListener
    {
        private bool blockCompletion;

        /// <summary>
        /// Creates the field in the context.
        /// </summary>
        public AutoCompleteTextView(Context context)
            : base(context)
        {
            TextChanged += OnTextChanged;
        }

        /// <summary>
        /// Creates the field from layout attributes.
        /// </summary>
        public AutoCompleteTextView(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
            TextChanged += OnTextChanged;
        }

        /// <summary>
        /// Creates the managed peer of a Java field.
        /// </summary>
        protected AutoCompleteTextView(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
            TextChanged += OnTextChanged;
        }

        /// <summary>
        /// Raised when a suggestion is chosen.
        /// </summary>
        public event EventHandler<AdapterView.ItemClickEventArgs> ItemClick;

        /// <summary>
        /// Adapter of the suggestions.
        /// </summary>
        public virtual IListAdapter Adapter { get; set; }

        /// <summary>
        /// Number of characters typed before suggestions are filtered.
        /// </summary>
        public virtual int Threshold { get; set; } = 2;

        /// <summary>
        /// Position of the highlighted suggestion, or -1.
        /// </summary>
        public int ListSelection { get; set; } = -1;

        /// <summary>
        /// Whether the suggestions are shown: from a filtering that found some until one is chosen or the text is
        /// too short.
        /// </summary>
        public bool IsPopupShowing { get; private set; }

        /// <summary>
        /// Shows the suggestions when the filtering found some.
        /// </summary>
        public void OnFilterComplete(int count)
        {
            IsPopupShowing = count > 0 && Text.Length >= Threshold;
        }

        /// <summary>
        /// Chooses the highlighted suggestion: its text goes into the field and ItemClick is raised.
        /// </summary>
        public void PerformCompletion()
        {
            IListAdapter adapter = Adapter;
            int position = ListSelection;
            if (adapter == null || position < 0 || position >= adapter.Count)
                return;
            Java.Lang.Object item = adapter.GetItem(position);
            IsPopupShowing = false;
            blockCompletion = true;
            try
            {
                Filter filter = (adapter as IFilterable)?.Filter;
                TextFormatted = filter != null ? filter.ConvertResultToStringFormatted(item) : new Java.Lang.String(item?.ToString());
            }
            finally
            {
                blockCompletion = false;
            }
            ItemClick?.Invoke(this, new AdapterView.ItemClickEventArgs(null, null, position, adapter.GetItemId(position)));
        }

        private void OnTextChanged(object sender, Text.TextChangedEventArgs e)
        {
            if (Text.Length < Threshold)
                IsPopupShowing = false;
            if (blockCompletion || !(Adapter is IFilterable filterable) || Text.Length < Threshold)
                return;
            filterable.Filter?.InvokeFilter(TextFormatted, this);
        }
    }
}
