// Part of the stand-in device: what reaches the app from outside its screens - Firebase Cloud Messaging's push
// messages and new push tokens (handed to the app's messaging service), the
// user's tap on a notification (the launcher activity started with the message's data as extras) and a link
// opened in another app (a VIEW intent of the link, handled by the app's activity whose intent filter takes it).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Host;
using Firebase.Messaging;

namespace Device
{
    /// <summary>
    /// Runs the commands push, pushtoken, notification and link.
    /// </summary>
    public static class SystemEvents
    {
        /// <summary>
        /// The commands.
        /// </summary>
        public const string Help = "push <data-key> [<text>] | pushtoken <token> | notification <data-key> | link <uri>";

        /// <summary>
        /// Runs the command with its argument; gives why it was refused, or null.
        /// </summary>
        public static string Run(string command, string rest)
        {
            string[] words = rest.Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
                return Help;
            switch (command)
            {
                case "push":
                    RemoteMessage.Notification notification = words.Length > 1 ? new RemoteMessage.Notification(null, words[1]) : null;
                    RemoteMessage message = new RemoteMessage(new Dictionary<string, string> { [words[0]] = "1" }, notification);
                    return ToMessagingService(service => service.OnMessageReceived(message));
                case "pushtoken":
                    return ToMessagingService(service => service.OnNewToken(words[0]));
                case "notification":
                    Intent launch = new PackageManager().GetLaunchIntentForPackage(AppHost.PackageName);
                    launch.AddFlags(ActivityFlags.NewTask | ActivityFlags.ClearTop);
                    launch.PutExtra(words[0], "1");
                    AppHost.DeviceContext.StartActivity(launch);
                    return null;
                case "link":
                    Intent view = new Intent(Intent.ActionView, Android.Net.Uri.Parse(rest));
                    view.AddCategory(Intent.CategoryBrowsable);
                    view.AddFlags(ActivityFlags.NewTask);
                    AppHost.DeviceContext.StartActivity(view);
                    return null;
                default:
                    return Help;
            }
        }

        private static string ToMessagingService(Action<FirebaseMessagingService> delivery)
        {
            Type type = typeof(CyveRo.Mobile.Droid.Resource).Assembly.GetTypes().FirstOrDefault(t => typeof(FirebaseMessagingService).IsAssignableFrom(t)
                && t.GetCustomAttributes<IntentFilterAttribute>().Any(f => f.Actions.Contains("com.google.firebase.MESSAGING_EVENT")));
            if (type == null)
                return "the app receives no push messages";
            FirebaseMessagingService service = (FirebaseMessagingService)Activator.CreateInstance(type);
            service.OnCreate();
            delivery(service);
            service.OnDestroy();
            return null;
        }
    }
}
