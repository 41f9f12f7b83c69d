// Stand-in for Android.Text.SpannableStringBuilder: the editable text of a field.
using Java.Lang;

namespace Android.Text
{
    /// <summary>
    /// Editable text.
    /// </summary>
    public class SpannableStringBuilder : Object, IEditable
    {
        private readonly string text;

        /// <summary>
        /// Editable text holding the string.
        /// </summary>
        public SpannableStringBuilder(string text)
        {
            this.text = text ?? string.Empty;
        }

        /// <summary>
        /// Number of characters.
        /// </summary>
        public int Length()
        {
            return text.Length;
        }

        /// <summary>
        /// Character at the index.
        /// </summary>
        public char CharAt(int index)
        {
            return text[index];
        }

        /// <summary>
        /// The text.
        /// </summary>
        public override string ToString()
        {
            return text;
        }
    }
}
