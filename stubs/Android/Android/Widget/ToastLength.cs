// Stand-in for Android.Widget.ToastLength.
namespace Android.Widget
{
    /// <summary>
    /// How long a toast shows.
    /// </summary>
    public enum ToastLength
    {
        /// <summary>About 2 seconds.</summary>
        Short = 0,

        /// <summary>About 3.5 seconds.</summary>
        Long = 1
    }
}
