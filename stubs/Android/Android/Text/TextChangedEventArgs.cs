// Stand-in for Android.Text.TextChangedEventArgs: arguments of TextView.TextChanged.
using System;
using System.Collections.Generic;
using Java.Lang;

namespace Android.Text
{
    /// <summary>
    /// A change of a text field's text.
    /// </summary>
    public class TextChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Creates the arguments.
        /// </summary>
        public TextChangedEventArgs(ICharSequence text, int start, int before, int after)
        {
            Text = text?.ToString() ?? string.Empty;
            Start = start;
            BeforeCount = before;
            AfterCount = after;
        }

        /// <summary>The new text.</summary>
        public IEnumerable<char> Text { get; }

        /// <summary>Where the change starts.</summary>
        public int Start { get; }

        /// <summary>Characters replaced.</summary>
        public int BeforeCount { get; }

        /// <summary>Characters inserted.</summary>
        public int AfterCount { get; }
    }
}
