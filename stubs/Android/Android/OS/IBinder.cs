// Stand-in for Android.OS.IBinder: a token naming a remote object (here: a window).
namespace Android.OS
{
    /// <summary>
    /// A token of a remote object.
    /// </summary>
    public interface IBinder
    {
    }
}
