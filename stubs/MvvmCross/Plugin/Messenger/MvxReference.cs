// Stand-in for MvvmCross.Plugin.Messenger.MvxReference (MvvmCross Messenger plugin).
namespace MvvmCross.Plugin.Messenger
{
    /// <summary>
    /// How the messenger holds a subscriber's action.
    /// </summary>
    public enum MvxReference
    {
        /// <summary>Held weakly: the subscription lives while its token is held.</summary>
        Weak,

        /// <summary>Held strongly: the subscription lives until it is unsubscribed.</summary>
        Strong
    }
}
