// Stand-in for Android.Content.ContentResolver: access to the device's content providers.
namespace Android.Content
{
    /// <summary>
    /// Gives access to the device's shared content (e.g. system settings).
    /// </summary>
    public class ContentResolver : Java.Lang.Object
    {
    }
}
