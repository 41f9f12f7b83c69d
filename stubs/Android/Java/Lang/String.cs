// Stand-in for Java.Lang.String: a Java string holding a .NET string.
namespace Java.Lang
{
    /// <summary>
    /// Immutable text.
    /// </summary>
    public sealed class String : Object, ICharSequence
    {
        private readonly string value;

        /// <summary>
        /// Creates the string.
        /// </summary>
        public String(string value)
        {
            this.value = value ?? string.Empty;
        }

        /// <summary>
        /// Number of characters.
        /// </summary>
        public int Length()
        {
            return value.Length;
        }

        /// <summary>
        /// Character at the index.
        /// </summary>
        public char CharAt(int index)
        {
            return value[index];
        }

        /// <summary>
        /// The text.
        /// </summary>
        public override string ToString()
        {
            return value;
        }

        /// <summary>
        /// The text of a Java string.
        /// </summary>
        public static implicit operator string(String value)
        {
            return value?.value;
        }
    }
}
