// Stand-in for MvvmCross.Plugin.Messenger.IMvxMessenger (MvvmCross Messenger plugin).
using System;

namespace MvvmCross.Plugin.Messenger
{
    /// <summary>
    /// Publish/subscribe hub for MvxMessage types.
    /// </summary>
    public interface IMvxMessenger
    {
        /// <summary>Delivers TMessage to the action on the publishing thread.</summary>
        MvxSubscriptionToken Subscribe<TMessage>(Action<TMessage> deliveryAction, MvxReference reference = MvxReference.Weak)
            where TMessage : MvxMessage;

        /// <summary>Delivers TMessage to the action on the main thread.</summary>
        MvxSubscriptionToken SubscribeOnMainThread<TMessage>(Action<TMessage> deliveryAction, MvxReference reference = MvxReference.Weak)
            where TMessage : MvxMessage;

        /// <summary>Removes the token's subscription to TMessage.</summary>
        void Unsubscribe<TMessage>(MvxSubscriptionToken subscriptionId) where TMessage : MvxMessage;

        /// <summary>Delivers the message to the live subscribers of its type.</summary>
        void Publish<TMessage>(TMessage message) where TMessage : MvxMessage;
    }
}
