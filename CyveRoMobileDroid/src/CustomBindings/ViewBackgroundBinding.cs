/*
 * One-way binding that sets a bound Drawable as a View's background. It picks the setter by OS
 * version.
 */
using Android.Graphics.Drawables;
using Android.OS;
using Android.Views;
using MvvmCross.Binding;
using MvvmCross.Platforms.Android.Binding.Target;

namespace CyveRo.Mobile.Droid.CustomBindings
{
    public class ViewBackgroundBinding : MvxAndroidTargetBinding<View, Drawable>
    {
        public ViewBackgroundBinding(View view)
            : base(view)
        {
        }

        public override MvxBindingMode DefaultMode
        {
            get
            {
                return MvxBindingMode.OneWay;
            }
        }

        protected override void SetValueImpl(View target, Drawable value)
        {
            // From JellyBean (API 16) on, the Background property is used. Older versions fall
            // back to SetBackgroundDrawable.
            if ((int)Android.OS.Build.VERSION.SdkInt >= (int)BuildVersionCodes.JellyBean)
            {
                target.Background = value;
            }
            else
            {
                target.SetBackgroundDrawable(value);
            }
        }
    }
}
