// Stand-in for MvvmCross.Platforms.Android.Binding.Target.MvxSpinnerSelectedItemBinding (MvvmCross Android binding).
using Android.Widget;
using MvvmCross.Binding;
using MvvmCross.Platforms.Android.Binding.Views;

namespace MvvmCross.Platforms.Android.Binding.Target
{
    /// <summary>
    /// "SelectedItem" of an MvxSpinner, two-way: the item is selected when it is in the list; the user's
    /// selection goes back to the source.
    /// </summary>
    public class MvxSpinnerSelectedItemBinding : MvxAndroidTargetBinding<MvxSpinner, object>
    {
        private bool subscribed;

        /// <summary>A binding of the spinner's selected item.</summary>
        public MvxSpinnerSelectedItemBinding(MvxSpinner target) : base(target)
        {
        }

        /// <inheritdoc />
        public override MvxBindingMode DefaultMode => MvxBindingMode.TwoWay;

        /// <inheritdoc />
        public override void SubscribeToEvents()
        {
            var target = Target;
            if (target != null && !subscribed)
            {
                target.ItemSelected += OnItemSelected;
                subscribed = true;
            }
        }

        /// <inheritdoc />
        protected override void SetValueImpl(MvxSpinner target, object value)
        {
            var position = target.Adapter?.GetPosition(value) ?? -1;
            if (position >= 0 && position != target.SelectedItemPosition)
            {
                target.SetSelection(position);
            }
        }

        /// <inheritdoc />
        protected override void Dispose(bool isDisposing)
        {
            var target = Target;
            if (target != null && subscribed)
            {
                target.ItemSelected -= OnItemSelected;
                subscribed = false;
            }
        }

        private void OnItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            FireValueChanged(Target?.Adapter?.GetRawItem(e.Position));
        }
    }
}
