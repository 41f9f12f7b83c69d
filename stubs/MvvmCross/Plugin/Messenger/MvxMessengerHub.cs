// Stand-in for MvvmCross.Plugin.Messenger.MvxMessengerHub (MvvmCross Messenger plugin).
using System;
using System.Collections.Generic;
using System.Linq;
using MvvmCross.Base;

namespace MvvmCross.Plugin.Messenger
{
    /// <summary>
    /// Thread-safe messenger: a message goes to the subscribers of its own type; subscriptions whose
    /// weakly held action was collected are dropped when met.
    /// </summary>
    public class MvxMessengerHub : IMvxMessenger
    {
        private readonly object locker = new object();
        private readonly Dictionary<Type, Dictionary<Guid, Subscription>> subscriptions = new Dictionary<Type, Dictionary<Guid, Subscription>>();
        private readonly IMvxMainThreadAsyncDispatcher mainThreadDispatcher;

        /// <summary>
        /// Main-thread subscriptions go through the dispatcher; without one they run on the publishing thread.
        /// </summary>
        public MvxMessengerHub(IMvxMainThreadAsyncDispatcher mainThreadDispatcher = null)
        {
            this.mainThreadDispatcher = mainThreadDispatcher;
        }

        /// <inheritdoc />
        public MvxSubscriptionToken Subscribe<TMessage>(Action<TMessage> deliveryAction, MvxReference reference = MvxReference.Weak)
            where TMessage : MvxMessage
        {
            return Add(deliveryAction, reference, null);
        }

        /// <inheritdoc />
        public MvxSubscriptionToken SubscribeOnMainThread<TMessage>(Action<TMessage> deliveryAction, MvxReference reference = MvxReference.Weak)
            where TMessage : MvxMessage
        {
            return Add(deliveryAction, reference, mainThreadDispatcher);
        }

        /// <inheritdoc />
        public void Unsubscribe<TMessage>(MvxSubscriptionToken subscriptionId) where TMessage : MvxMessage
        {
            if (subscriptionId != null)
            {
                Remove(typeof(TMessage), new[] { subscriptionId.Id });
            }
        }

        /// <inheritdoc />
        public void Publish<TMessage>(TMessage message) where TMessage : MvxMessage
        {
            if (message == null)
            {
                throw new ArgumentNullException(nameof(message));
            }
            var messageType = message.GetType();
            List<Subscription> current;
            lock (locker)
            {
                if (!subscriptions.TryGetValue(messageType, out var forType))
                {
                    return;
                }
                current = forType.Values.ToList();
            }
            var dead = current.Where(subscription => !subscription.Deliver(message)).Select(subscription => subscription.Id).ToList();
            if (dead.Count > 0)
            {
                Remove(messageType, dead);
            }
        }

        private MvxSubscriptionToken Add<TMessage>(Action<TMessage> deliveryAction, MvxReference reference, IMvxMainThreadAsyncDispatcher dispatcher)
        {
            if (deliveryAction == null)
            {
                throw new ArgumentNullException(nameof(deliveryAction));
            }
            var subscription = new Subscription<TMessage>(deliveryAction, reference, dispatcher);
            lock (locker)
            {
                if (!subscriptions.TryGetValue(typeof(TMessage), out var forType))
                {
                    subscriptions[typeof(TMessage)] = forType = new Dictionary<Guid, Subscription>();
                }
                // Adding or removing a subscription publishes nothing in this stub, unlike
                // MvvmCross, whose hub publishes an MvxSubscriberChangeMessage when the
                // subscriptions for a message type change.
                forType[subscription.Id] = subscription;
            }
            // The token holds the action, so a weak subscription lives as long as its token.
            return new MvxSubscriptionToken(subscription.Id, () => Remove(typeof(TMessage), new[] { subscription.Id }), deliveryAction);
        }

        private void Remove(Type messageType, IEnumerable<Guid> ids)
        {
            lock (locker)
            {
                if (subscriptions.TryGetValue(messageType, out var forType))
                {
                    foreach (var id in ids)
                    {
                        forType.Remove(id);
                    }
                }
            }
        }

        private abstract class Subscription
        {
            public Guid Id { get; } = Guid.NewGuid();

            /// <summary>Delivers the message; false when the weakly held action is gone.</summary>
            public abstract bool Deliver(object message);
        }

        private sealed class Subscription<TMessage> : Subscription
        {
            private readonly Action<TMessage> strongAction;
            private readonly WeakReference<Action<TMessage>> weakAction;
            private readonly IMvxMainThreadAsyncDispatcher dispatcher;

            public Subscription(Action<TMessage> action, MvxReference reference, IMvxMainThreadAsyncDispatcher dispatcher)
            {
                if (reference == MvxReference.Strong)
                {
                    strongAction = action;
                }
                else
                {
                    weakAction = new WeakReference<Action<TMessage>>(action);
                }
                this.dispatcher = dispatcher;
            }

            public override bool Deliver(object message)
            {
                var action = strongAction;
                if (action == null && !weakAction.TryGetTarget(out action))
                {
                    return false;
                }
                if (dispatcher == null || dispatcher.IsOnMainThread)
                {
                    action((TMessage)message);
                }
                else
                {
                    dispatcher.ExecuteOnMainThreadAsync(() => action((TMessage)message));
                }
                return true;
            }
        }
    }
}
