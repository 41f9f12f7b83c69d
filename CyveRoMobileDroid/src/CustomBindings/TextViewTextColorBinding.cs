/*
 * One-way MvvmCross binding that applies a bound Android Color to a TextView through SetTextColor.
 * Changes are never reported back to the view model.
 */
using Android.Graphics;
using Android.Widget;
using MvvmCross.Binding;
using MvvmCross.Platforms.Android.Binding.Target;

namespace CyveRo.Mobile.Droid.CustomBindings
{
    public class TextViewTextColorBinding : MvxAndroidTargetBinding<TextView, Color>
    {
        public TextViewTextColorBinding(TextView textView)
            : base(textView)
        {
        }

        public override MvxBindingMode DefaultMode
        {
            get
            {
                return MvxBindingMode.OneWay;
            }
        }

        protected override void SetValueImpl(TextView target, Color value)
        {
            target.SetTextColor(value);
        }
    }
}
