/*
 * One-way binding that maps a bool onto a TextView's Focusable and Clickable flags together. False
 * clears both, so the text stays visible but cannot take focus.
 */
using Android.Widget;
using MvvmCross.Binding;
using MvvmCross.Platforms.Android.Binding.Target;

namespace CyveRo.Mobile.Droid.CustomBindings
{
    public class TextViewEditableBinding : MvxAndroidTargetBinding<TextView, bool>
    {
        public TextViewEditableBinding(TextView textView)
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

        protected override void SetValueImpl(TextView target, bool value)
        {
            target.Focusable = value;
            target.Clickable = value;
        }
    }
}
