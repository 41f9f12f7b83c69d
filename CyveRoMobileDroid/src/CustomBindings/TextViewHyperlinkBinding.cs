/*
 * One-way binding that styles a TextView as a link from a bool. True paints the text in the
 * primary colour and underlines all of it. False paints it black.
 */
using Android.Graphics;
using Android.Widget;
using MvvmCross.Binding;
using MvvmCross.Platforms.Android.Binding.Target;

using Java.Lang;
using Android.Text;
using Android.Text.Style;
using CyveRo.Mobile.Droid.Helpers;

namespace CyveRo.Mobile.Droid.CustomBindings
{
    class TextviewHyperlinkBinding : MvxAndroidTargetBinding<TextView, bool>
    {
        public TextviewHyperlinkBinding(TextView textView)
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

        protected override void SetValueImpl(TextView target, bool isHyperlink)
        {
            target.SetTextColor(isHyperlink ? ResourceHelper.GetColor(Resource.Color.primary) : ResourceHelper.GetColor(Resource.Color.black));
            // The span string is rebuilt from the plain current text each time. A later false
            // value therefore replaces the text with an unstyled copy and drops the earlier
            // underline.
            var spanString = new SpannableString(target.Text);
            if (isHyperlink)
            {
                spanString.SetSpan(new UnderlineSpan(), 0, target.Text.Length, 0);
            }
            target.TextFormatted = spanString;
        }
    }
}
