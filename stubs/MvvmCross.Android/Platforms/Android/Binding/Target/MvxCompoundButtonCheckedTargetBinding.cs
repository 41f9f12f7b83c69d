// Stand-in for MvvmCross.Platforms.Android.Binding.Target.MvxCompoundButtonCheckedTargetBinding (MvvmCross Android binding).
using Android.Widget;
using MvvmCross.Binding;

namespace MvvmCross.Platforms.Android.Binding.Target
{
    /// <summary>
    /// "Checked" of a check box, switch or radio button, two-way.
    /// </summary>
    public class MvxCompoundButtonCheckedTargetBinding : MvxAndroidTargetBinding<CompoundButton, bool>
    {
        private bool subscribed;

        /// <summary>A binding of the button's checked state.</summary>
        public MvxCompoundButtonCheckedTargetBinding(CompoundButton target) : base(target)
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
                target.CheckedChange += OnCheckedChange;
                subscribed = true;
            }
        }

        /// <inheritdoc />
        protected override void SetValueImpl(CompoundButton target, bool value)
        {
            target.Checked = value;
        }

        /// <inheritdoc />
        protected override void Dispose(bool isDisposing)
        {
            // isDisposing is ignored here, so this unsubscribes on every call, unlike MvvmCross,
            // which unsubscribes only when isDisposing is true.
            var target = Target;
            if (target != null && subscribed)
            {
                target.CheckedChange -= OnCheckedChange;
                subscribed = false;
            }
        }

        private void OnCheckedChange(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            FireValueChanged(e.IsChecked);
        }
    }
}
