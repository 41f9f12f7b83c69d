// Stand-in for Firebase.Messaging.RemoteMessage: a push message (data and an optional notification).
using System.Collections.Generic;

namespace Firebase.Messaging
{
    /// <summary>
    /// A received push message.
    /// </summary>
    public class RemoteMessage : Java.Lang.Object
    {
        private readonly Notification notification;

        /// <summary>
        /// A message with the data and notification (or none).
        /// </summary>
        public RemoteMessage(IDictionary<string, string> data, Notification notification)
        {
            Data = data;
            this.notification = notification;
        }

        /// <summary>
        /// The message's data.
        /// </summary>
        public IDictionary<string, string> Data { get; }

        /// <summary>
        /// The notification part, or null.
        /// </summary>
        public Notification GetNotification()
        {
            return notification;
        }

        /// <summary>
        /// The notification part of a message.
        /// </summary>
        public class Notification : Java.Lang.Object
        {
            /// <summary>
            /// A notification with title and body.
            /// </summary>
            public Notification(string title, string body)
            {
                Title = title;
                Body = body;
            }

            /// <summary>Title.</summary>
            public string Title { get; }

            /// <summary>Body.</summary>
            public string Body { get; }
        }
    }
}
