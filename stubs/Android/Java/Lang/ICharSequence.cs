// Stand-in for Java.Lang.ICharSequence: readable text.
namespace Java.Lang
{
    /// <summary>
    /// A readable sequence of characters; ToString gives the text.
    /// </summary>
    public interface ICharSequence
    {
        /// <summary>
        /// Number of characters.
        /// </summary>
        int Length();

        /// <summary>
        /// Character at the index.
        /// </summary>
        char CharAt(int index);
    }
}
