// Part of the stand-in device: where a fragment is in its lifecycle (AndroidX keeps this internally).
namespace AndroidX.Fragment.App
{
    /// <summary>
    /// Lifecycle state of a fragment (or of a fragment manager's host).
    /// </summary>
    internal enum FragmentState
    {
        Initializing = 0,
        Created = 1,
        ViewCreated = 2,
        Started = 3,
        Resumed = 4
    }
}
