/*
 * One-way MvvmCross binding that assigns a bound Typeface directly to a TextView's Typeface
 * property. The view never pushes a value back to the source.
 */
using Android.Graphics;
using Android.Widget;
using MvvmCross.Binding;
using MvvmCross.Platforms.Android.Binding.Target;

namespace CyveRo.Mobile.Droid.CustomBindings
{
    public class TextViewTypefaceBinding : MvxAndroidTargetBinding<TextView, Typeface>
    {
        public TextViewTypefaceBinding(TextView textView)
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

        protected override void SetValueImpl(TextView target, Typeface value)
        {
            target.Typeface = value;
        }
    }
}
