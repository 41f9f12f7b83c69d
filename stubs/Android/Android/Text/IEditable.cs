// Stand-in for Android.Text.IEditable: text that can change.
using Java.Lang;

namespace Android.Text
{
    /// <summary>
    /// Editable text.
    /// </summary>
    public interface IEditable : ICharSequence
    {
    }
}
