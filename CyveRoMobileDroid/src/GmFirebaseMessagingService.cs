/*
 * Receives Firebase Cloud Messaging events and forwards them to the INotificationsService resolved
 * from the MvvmCross IoC container. An incoming message is matched against five data keys, and
 * each key present produces one NotificationReceived call with the notification title and body. A
 * new registration token is handed to TokenReceived. In both paths, when the service reports
 * CanTreatDatas, TreatDatas is started on a background task that is neither awaited nor
 * cancellable. Nothing happens while the container is not set up or the service cannot be
 * resolved.
 */
using Android.App;
using CyveRo.Mobile.Core.Interfaces;
using Firebase.Messaging;
using MvvmCross;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace CyveRo.Mobile.Droid
{
    [Service]
    [IntentFilter(new[] { "com.google.firebase.MESSAGING_EVENT" })]
    public class GmFirebaseMessagingService : FirebaseMessagingService
    {
        public override void OnMessageReceived(RemoteMessage message)
        {
            base.OnMessageReceived(message);
            // Messages without a data payload are dropped, because routing depends only on data
            // keys.
            if (message?.Data == null) { return; }

            // si le framework n'est pas initialisé, on sort
            if (Mvx.IoCProvider == null) { return; }

            // This is null for data-only messages, so the title and body passed below are null in
            // that case.
            var notification = message.GetNotification();

            if (Mvx.IoCProvider.TryResolve<INotificationsService>(out var notificationsService))
            {
                // The checks are independent rather than else-if: a payload carrying two of these
                // keys raises two notifications, and a payload with none of them raises none but
                // can still trigger TreatDatas.
                if (message.Data.ContainsKey("workOrderAlertTechnician"))
                {
                    notificationsService.NotificationReceived(Core.Interfaces.NotificationType.WorkOrderAlertTechnician, notification?.Title, notification?.Body);
                }
                if (message.Data.ContainsKey("workOrderAlertRequester"))
                {
                    notificationsService.NotificationReceived(Core.Interfaces.NotificationType.WorkOrderAlertRequester, notification?.Title, notification?.Body);
                }
                if (message.Data.ContainsKey("workRequestAlertRecipient"))
                {
                    notificationsService.NotificationReceived(Core.Interfaces.NotificationType.WorkRequestAlertRecipient, notification?.Title, notification?.Body);
                }
                if (message.Data.ContainsKey("workRequestUpdated"))
                {
                    notificationsService.NotificationReceived(Core.Interfaces.NotificationType.WorkRequestUpdated, notification?.Title, notification?.Body);
                }
                if (message.Data.ContainsKey("workOrderUpdated"))
                {
                    notificationsService.NotificationReceived(Core.Interfaces.NotificationType.WorkOrderUpdated, notification?.Title, notification?.Body);
                }
                // The handler returns before processing ends, and CancellationToken.None means the
                // work cannot be stopped from here.
                if (notificationsService.CanTreatDatas)
                {
                    _ = Task.Run(async () =>
                    {
                        await notificationsService.TreatDatas(CancellationToken.None);
                    });
                }
            }
        }
        public override void OnNewToken(string refreshedToken)
        {
            base.OnNewToken(refreshedToken);
            // When the framework or service is not ready yet, the token is offered once more after
            // 15 seconds. The retry's result is discarded, so a second failure loses the token.
            if (!this.CheckNotificationService(refreshedToken))
            {
                _ = Task.Delay(TimeSpan.FromSeconds(15)).ContinueWith((t) =>
                {
                    return CheckNotificationService(refreshedToken);
                });
            }
        }

        // Returns true only when the service was resolved and received the token. False means the
        // container is missing or the service is not registered.
        private bool CheckNotificationService(string refreshedToken)
        {

            // si le framework n'est pas initialisé, on sort
            if (Mvx.IoCProvider == null) { return false; }

            if (Mvx.IoCProvider.TryResolve<INotificationsService>(out var notificationsService))
            {
                notificationsService.TokenReceived(refreshedToken);

                if (notificationsService.CanTreatDatas)
                {
                    _ = Task.Run(async () =>
                    {
                        await notificationsService.TreatDatas(CancellationToken.None);
                    }).ContinueWith((t) => { });
                }
                return true;
            }
            return false;
        }
    }

}
