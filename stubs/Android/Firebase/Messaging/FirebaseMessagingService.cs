// Stand-in for Firebase.Messaging.FirebaseMessagingService: receives push messages and token changes.
using Android.App;

namespace Firebase.Messaging
{
    /// <summary>
    /// A service receiving push messages.
    /// </summary>
    public class FirebaseMessagingService : Service
    {
        /// <summary>
        /// A message arrived.
        /// </summary>
        public virtual void OnMessageReceived(RemoteMessage message)
        {
        }

        /// <summary>
        /// The device got a new push token.
        /// </summary>
        public virtual void OnNewToken(string token)
        {
        }
    }
}
