// Stand-in for Android.Content.Res.AssetManager: the app's raw assets (named, e.g. by Typeface.CreateFromAsset).
namespace Android.Content.Res
{
    /// <summary>
    /// Gives the app's assets.
    /// </summary>
    public sealed class AssetManager : Java.Lang.Object
    {
    }
}
