// Stand-in for MvvmCross.Platforms.Android.Binding.Views.MvxFilteringAdapter (MvvmCross Android binding).
using System;
using System.Collections;
using System.Threading;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Widget;
using Java.Lang;
using MvvmCross.Platforms.Android.Binding.BindingContext;

namespace MvvmCross.Platforms.Android.Binding.Views
{
    /// <summary>
    /// An adapter of an auto-complete field whose filtering is the view model's: the typed text becomes
    /// PartialText (on the main thread), the filter then waits for the bound list to be replaced (at most
    /// DataChangeTimeout) and shows it.
    /// </summary>
    public class MvxFilteringAdapter : MvxAdapter, IFilterable
    {
        private readonly ManualResetEventSlim dataChanged = new ManualResetEventSlim(false);
        private string partialText;

        /// <summary>An adapter binding in the binding context of the layout being inflated.</summary>
        public MvxFilteringAdapter(Context context) : this(context, MvxAndroidBindingContextHelpers.Current())
        {
        }

        /// <summary>An adapter whose rows inflate with the binding context's inflater.</summary>
        public MvxFilteringAdapter(Context context, IMvxAndroidBindingContext bindingContext) : base(context, bindingContext)
        {
            Filter = new PartialTextFilter(this);
        }

        /// <summary>The managed peer of a Java adapter.</summary>
        protected MvxFilteringAdapter(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            Filter = new PartialTextFilter(this);
        }

        /// <summary>Raised (on the main thread) when the typed text changed.</summary>
        public event EventHandler PartialTextChanged;

        /// <summary>How long the filter waits for the view model's new list.</summary>
        public TimeSpan DataChangeTimeout { get; set; } = TimeSpan.FromSeconds(3);

        /// <summary>The text typed so far.</summary>
        public string PartialText => partialText;

        /// <inheritdoc />
        public Filter Filter { get; }

        /// <summary>Sets the typed text and waits for the new list; returns its count.</summary>
        public int SetConstraintAndWaitForDataChange(string newConstraint)
        {
            dataChanged.Reset();
            partialText = newConstraint;
            new Handler(Looper.MainLooper).Post(() => PartialTextChanged?.Invoke(this, EventArgs.Empty));
            dataChanged.Wait(DataChangeTimeout);
            return Count;
        }

        /// <inheritdoc />
        protected override void SetItemsSource(IEnumerable value)
        {
            base.SetItemsSource(value);
            dataChanged.Set();
        }

        private sealed class PartialTextFilter : Filter
        {
            private readonly MvxFilteringAdapter owner;

            public PartialTextFilter(MvxFilteringAdapter owner)
            {
                this.owner = owner;
            }

            protected override FilterResults PerformFiltering(ICharSequence constraint)
            {
                return new FilterResults { Count = owner.SetConstraintAndWaitForDataChange(constraint?.ToString()) };
            }

            protected override void PublishResults(ICharSequence constraint, FilterResults results)
            {
                owner.NotifyDataSetChanged();
            }

            public override ICharSequence ConvertResultToStringFormatted(Java.Lang.Object resultValue)
            {
                return new Java.Lang.String(resultValue?.ToString() ?? string.Empty);
            }
        }
    }
}
