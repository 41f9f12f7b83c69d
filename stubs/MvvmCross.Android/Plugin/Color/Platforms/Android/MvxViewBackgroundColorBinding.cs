// Stand-in for MvvmCross.Plugin.Color.Platforms.Android.BindingTargets.MvxViewBackgroundColorBinding (MvvmCross Color
// plugin): the "BackgroundColor" target of views.
using MvvmCross.Platforms.Android.Binding.Target;

namespace MvvmCross.Plugin.Color.Platforms.Android
{
    /// <summary>
    /// Sets a view's background colour.
    /// </summary>
    public class MvxViewBackgroundColorBinding : MvxAndroidTargetBinding<global::Android.Views.View, global::Android.Graphics.Color>
    {
        /// <summary>A binding of the view's background colour.</summary>
        public MvxViewBackgroundColorBinding(global::Android.Views.View target) : base(target)
        {
        }

        /// <inheritdoc />
        protected override void SetValueImpl(global::Android.Views.View target, global::Android.Graphics.Color value)
        {
            target.SetBackgroundColor(value);
        }
    }
}
