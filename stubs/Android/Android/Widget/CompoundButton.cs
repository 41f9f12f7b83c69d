// Stand-in for Android.Widget.CompoundButton: a button with a checked state; a click toggles it first.
using System;
using Android.Content;
using Android.Host;
using Android.Runtime;
using Android.Util;

namespace Android.Widget
{
    /// <summary>
    /// A two-state button.
    /// </summary>
    public abstract class CompoundButton : Button
    {
        private bool isChecked;

        /// <summary>
        /// Creates the button in the context.
        /// </summary>
        protected CompoundButton(Context context)
            : base(context)
        {
        }

        /// <summary>
        /// Creates the button from layout attributes (checked).
        /// </summary>
        protected CompoundButton(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
            isChecked = XmlAttributeSet.AndroidBool(attrs, "checked", false);
        }

        /// <summary>
        /// Creates the managed peer of a Java button.
        /// </summary>
        protected CompoundButton(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        /// <summary>
        /// Raised when the checked state changes.
        /// </summary>
        public event EventHandler<CheckedChangeEventArgs> CheckedChange;

        /// <summary>
        /// The checked state.
        /// </summary>
        public virtual bool Checked
        {
            get
            {
                return isChecked;
            }
            set
            {
                if (isChecked == value)
                    return;
                isChecked = value;
                CheckedChange?.Invoke(this, new CheckedChangeEventArgs(value));
            }
        }

        /// <summary>
        /// Flips the checked state.
        /// </summary>
        public virtual void Toggle()
        {
            Checked = !Checked;
        }

        /// <summary>
        /// Toggles the state, then raises Click.
        /// </summary>
        public override bool PerformClick()
        {
            Toggle();
            return base.PerformClick();
        }

        /// <summary>
        /// A change of the checked state.
        /// </summary>
        public class CheckedChangeEventArgs : EventArgs
        {
            /// <summary>
            /// Creates the arguments.
            /// </summary>
            public CheckedChangeEventArgs(bool isChecked)
            {
                IsChecked = isChecked;
            }

            /// <summary>The new state.</summary>
            public bool IsChecked { get; }
        }
    }
}
