// Stand-in for Android.Provider.MediaStore: names shared with media apps.
namespace Android.Provider
{
    /// <summary>
    /// The media store's constants.
    /// </summary>
    public sealed class MediaStore : Java.Lang.Object
    {
        /// <summary>Extra naming where a media app writes its output.</summary>
        public const string ExtraOutput = "output";
    }
}
