// Stand-in for Android.Widget.RadioButton: a button of a radio group; a click checks it (never unchecks).
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;

namespace Android.Widget
{
    /// <summary>
    /// A choice among several.
    /// </summary>
    public class RadioButton : CompoundButton
    {
        /// <summary>
        /// Creates the button in the context.
        /// </summary>
        public RadioButton(Context context)
            : base(context)
        {
        }

        /// <summary>
        /// Creates the button from layout attributes.
        /// </summary>
        public RadioButton(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
        }

        /// <summary>
        /// Creates the managed peer of a Java button.
        /// </summary>
        protected RadioButton(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        /// <summary>
        /// Checks the button when it is not checked.
        /// </summary>
        public override void Toggle()
        {
            if (!Checked)
                base.Toggle();
        }
    }
}
