// Stand-in for Android.Runtime.JniHandleOwnership: who owns a Java handle given to a managed peer.
namespace Android.Runtime
{
    /// <summary>
    /// Ownership of a Java handle passed to a constructor.
    /// </summary>
    public enum JniHandleOwnership
    {
        /// <summary>The caller keeps the handle.</summary>
        DoNotTransfer = 0,

        /// <summary>The local reference is handed over.</summary>
        TransferLocalRef = 1,

        /// <summary>The global reference is handed over.</summary>
        TransferGlobalRef = 2,

        /// <summary>Do not register the peer.</summary>
        DoNotRegister = 16
    }
}
