// Stand-in for MvvmCross.Platforms.Android.Binding.Target.MvxImageViewDrawableNameTargetBinding (MvvmCross Android
// binding).
using Android.Widget;

namespace MvvmCross.Platforms.Android.Binding.Target
{
    /// <summary>
    /// Shows the app's drawable of the bound name in an image view (no name, or an unknown one, clears it).
    /// </summary>
    public class MvxImageViewDrawableNameTargetBinding : MvxAndroidTargetBinding<ImageView, string>
    {
        /// <summary>A binding of the view's image.</summary>
        public MvxImageViewDrawableNameTargetBinding(ImageView target) : base(target)
        {
        }

        /// <inheritdoc />
        protected override void SetValueImpl(ImageView target, string value)
        {
            target.SetImageResource(string.IsNullOrEmpty(value) ? 0 : target.Resources.GetIdentifier(value, "drawable", target.Context.PackageName));
        }
    }
}
