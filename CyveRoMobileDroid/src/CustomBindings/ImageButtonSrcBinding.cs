/*
 * MvvmCross target binding that pushes a bound Drawable into an ImageButton with SetImageDrawable.
 * It defaults to one-way, so the button never writes a value back to the view model.
 */
using Android.Graphics.Drawables;
using Android.Widget;
using MvvmCross.Binding;
using MvvmCross.Platforms.Android.Binding.Target;

namespace CyveRo.Mobile.Droid.CustomBindings
{
    public class ImageButtonSrcBinding : MvxAndroidTargetBinding<ImageButton, Drawable>
    {
        public ImageButtonSrcBinding(ImageButton imageButton)
            : base(imageButton)
        {
        }

        public override MvxBindingMode DefaultMode
        {
            get
            {
                return MvxBindingMode.OneWay;
            }
        }

        protected override void SetValueImpl(ImageButton target, Drawable value)
        {
            target.SetImageDrawable(value);
        }
    }
}
