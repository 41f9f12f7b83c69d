// Stand-in for Android.OS.IParcelable: a value that can travel in a bundle or an intent.
namespace Android.OS
{
    /// <summary>
    /// A value that can be put in bundles and intents.
    /// </summary>
    public interface IParcelable
    {
    }
}
