// Stand-in for Android.OS.Binder: a token object (used as window token).
namespace Android.OS
{
    /// <summary>
    /// A local token object.
    /// </summary>
    public class Binder : Java.Lang.Object, IBinder
    {
    }
}
