// Stand-in for MvvmCross.Platforms.Android.Binding.Target.MvxTextViewTextTargetBinding (MvvmCross Android binding).
using Android.Text;
using Android.Widget;
using MvvmCross.Binding;

namespace MvvmCross.Platforms.Android.Binding.Target
{
    /// <summary>
    /// "Text" of a TextView, two-way: what the user types goes back to the source. A value equal to the
    /// shown text leaves the view alone.
    /// </summary>
    public class MvxTextViewTextTargetBinding : MvxAndroidTargetBinding<TextView, string>
    {
        private bool subscribed;

        /// <summary>A binding of the view's text.</summary>
        public MvxTextViewTextTargetBinding(TextView target) : base(target)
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
                target.AfterTextChanged += OnAfterTextChanged;
                subscribed = true;
            }
        }

        /// <inheritdoc />
        protected override bool ShouldSkipSetValueForViewSpecificReasons(TextView target, string value)
        {
            return (target.Text ?? string.Empty) == (value ?? string.Empty);
        }

        /// <inheritdoc />
        protected override void SetValueImpl(TextView target, string value)
        {
            target.Text = value;
        }

        /// <inheritdoc />
        protected override void Dispose(bool isDisposing)
        {
            var target = Target;
            if (target != null && subscribed)
            {
                target.AfterTextChanged -= OnAfterTextChanged;
                subscribed = false;
            }
        }

        private void OnAfterTextChanged(object sender, AfterTextChangedEventArgs e)
        {
            FireValueChanged(Target?.Text);
        }
    }
}
