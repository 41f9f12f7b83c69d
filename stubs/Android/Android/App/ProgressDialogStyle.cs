// Stand-in for Android.App.ProgressDialogStyle.
namespace Android.App
{
    /// <summary>
    /// Look of a progress dialog.
    /// </summary>
    public enum ProgressDialogStyle
    {
        /// <summary>A spinning wheel.</summary>
        Spinner = 0,

        /// <summary>A horizontal bar.</summary>
        Horizontal = 1
    }
}
