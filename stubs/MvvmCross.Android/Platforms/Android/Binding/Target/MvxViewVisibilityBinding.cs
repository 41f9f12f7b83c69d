// Stand-in for MvvmCross.Platforms.Android.Binding.Target.MvxViewVisibleBinding, MvxViewHiddenBinding and
// MvxViewVisibilityBinding (MvvmCross Android binding).
using Android.Views;

namespace MvvmCross.Platforms.Android.Binding.Target
{
    /// <summary>
    /// Shows or hides a view: a ViewStates value is used as it is; anything else counts as true or false
    /// (null, false, 0 and empty text are false) and gives Visible or Gone ("Hidden" the other way round).
    /// </summary>
    public class MvxViewVisibilityBinding : MvxAndroidTargetBinding<View, object>
    {
        private readonly bool hidden;

        /// <summary>A binding of the view's visibility; hidden inverts true and false.</summary>
        public MvxViewVisibilityBinding(View target, bool hidden = false) : base(target)
        {
            this.hidden = hidden;
        }

        /// <inheritdoc />
        protected override void SetValueImpl(View target, object value)
        {
            if (value is ViewStates state)
            {
                target.Visibility = state;
                return;
            }
            target.Visibility = MvxTruth.IsTrue(value) != hidden ? ViewStates.Visible : ViewStates.Gone;
        }
    }
}
