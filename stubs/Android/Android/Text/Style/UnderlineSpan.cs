// Stand-in for Android.Text.Style.UnderlineSpan: marks text as underlined.
namespace Android.Text.Style
{
    /// <summary>
    /// Underlines the text it spans.
    /// </summary>
    public class UnderlineSpan : Java.Lang.Object
    {
    }
}
