// Stand-in for Android.Text.ITextWatcher: told about changes of a text field.
using Java.Lang;

namespace Android.Text
{
    /// <summary>
    /// Listens to the changes of a text field.
    /// </summary>
    public interface ITextWatcher
    {
        /// <summary>
        /// The text is about to change: count characters at start will be replaced by after characters.
        /// </summary>
        void BeforeTextChanged(ICharSequence s, int start, int count, int after);

        /// <summary>
        /// The text changed: count characters at start replaced before characters.
        /// </summary>
        void OnTextChanged(ICharSequence s, int start, int before, int count);

        /// <summary>
        /// The text changed.
        /// </summary>
        void AfterTextChanged(IEditable s);
    }
}
