// Stand-in for Android.Text.AfterTextChangedEventArgs: arguments of TextView.AfterTextChanged.
using System;

namespace Android.Text
{
    /// <summary>
    /// The text of a field after a change.
    /// </summary>
    public class AfterTextChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Creates the arguments.
        /// </summary>
        public AfterTextChangedEventArgs(IEditable editable)
        {
            Editable = editable;
        }

        /// <summary>The new text.</summary>
        public IEditable Editable { get; }
    }
}
