// Stand-in for Android.Content.DialogButtonType: the buttons of a dialog.
namespace Android.Content
{
    /// <summary>
    /// Which button of a dialog.
    /// </summary>
    public enum DialogButtonType
    {
        /// <summary>The accepting button.</summary>
        Positive = -1,

        /// <summary>The refusing button.</summary>
        Negative = -2,

        /// <summary>The third button.</summary>
        Neutral = -3
    }
}
