// Stand-in for MvvmCross.Plugin.Messenger.MvxSubscriptionToken (MvvmCross Messenger plugin).
using System;
using System.Threading;

namespace MvvmCross.Plugin.Messenger
{
    /// <summary>
    /// Handle of one subscription: it keeps a weakly held action alive, and disposing it unsubscribes.
    /// </summary>
    public sealed class MvxSubscriptionToken : IDisposable
    {
        private Action disposeMe;
        private object dependentObject;

        /// <summary>Creates the token for the subscription id.</summary>
        public MvxSubscriptionToken(Guid id, Action disposeMe, object dependentObject)
        {
            Id = id;
            this.disposeMe = disposeMe;
            this.dependentObject = dependentObject;
        }

        /// <summary>The subscription's id.</summary>
        public Guid Id { get; private set; }

        /// <summary>Unsubscribes (once) and releases what the token kept alive.</summary>
        public void Dispose()
        {
            Interlocked.Exchange(ref disposeMe, null)?.Invoke();
            dependentObject = null;
        }
    }
}
