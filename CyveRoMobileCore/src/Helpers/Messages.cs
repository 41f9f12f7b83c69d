/*
 * Two MvvmCross messenger messages that carry no data beyond their sender. Subscribers tell them
 * apart only by type.
 */
using MvvmCross.Plugin.Messenger;

namespace CyveRo.Mobile.Core.Helpers
{
    public class DidEnterBackgroundChanged : MvxMessage
    {
        public DidEnterBackgroundChanged(object sender) : base(sender)
        {
        }
    }

    public class WillEnterForegroundChanged : MvxMessage
    {
        public WillEnterForegroundChanged(object sender) : base(sender)
        {
        }
    }
}
