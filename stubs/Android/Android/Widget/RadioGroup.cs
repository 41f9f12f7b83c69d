// Stand-in for Android.Widget.RadioGroup: keeps one of its radio buttons checked.
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;

namespace Android.Widget
{
    /// <summary>
    /// A group of radio buttons, one checked at a time.
    /// </summary>
    public class RadioGroup : LinearLayout
    {
        /// <summary>
        /// Creates the group in the context.
        /// </summary>
        public RadioGroup(Context context)
            : base(context)
        {
        }

        /// <summary>
        /// Creates the group from layout attributes.
        /// </summary>
        public RadioGroup(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
        }

        /// <summary>
        /// Creates the managed peer of a Java group.
        /// </summary>
        protected RadioGroup(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        /// <summary>
        /// Raised when the checked button changes.
        /// </summary>
        public new event EventHandler<CheckedChangeEventArgs> CheckedChange;

        /// <summary>
        /// Id of the checked button, or -1.
        /// </summary>
        public int CheckedRadioButtonId { get; private set; } = -1;

        /// <summary>
        /// Checks the button with the id and unchecks the others.
        /// </summary>
        public virtual void Check(int id)
        {
            for (int i = 0; i < ChildCount; i++)
            {
                if (GetChildAt(i) is RadioButton button)
                    button.Checked = button.Id == id;
            }
            if (CheckedRadioButtonId == id)
                return;
            CheckedRadioButtonId = id;
            CheckedChange?.Invoke(this, new CheckedChangeEventArgs(id));
        }

        /// <summary>
        /// A change of the checked button.
        /// </summary>
        public class CheckedChangeEventArgs : EventArgs
        {
            /// <summary>
            /// Creates the arguments.
            /// </summary>
            public CheckedChangeEventArgs(int checkedId)
            {
                CheckedId = checkedId;
            }

            /// <summary>Id of the checked button.</summary>
            public int CheckedId { get; }
        }
    }
}
