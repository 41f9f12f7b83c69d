// Stand-in for MvvmCross.Plugin.Messenger.MvxMessage (MvvmCross Messenger plugin).
using System;

namespace MvvmCross.Plugin.Messenger
{
    /// <summary>
    /// Base of every message sent through the messenger.
    /// </summary>
    public abstract class MvxMessage
    {
        /// <summary>A message always names its sender.</summary>
        protected MvxMessage(object sender)
        {
            Sender = sender ?? throw new ArgumentNullException(nameof(sender));
        }

        /// <summary>The object that published the message.</summary>
        public object Sender { get; private set; }
    }
}
