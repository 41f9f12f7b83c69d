using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using DMA.Common.Enums;
using CyveRo.Mobile.Core.Helpers;
using CyveRo.Mobile.Core.Interfaces;
using CyveRo.Mobile.Core.Sal.Scheduler;
using CyveRo.Mobile.Core.Sal.Scheduler.AsyncWork;

namespace CyveRo.Mobile.Core.Sal
{
    /// <summary>
    /// Keeps what the push messages announce until it can be treated: the kinds of notification
    /// received and a new push token. Treating them, once the app has started and a user is
    /// connected, sends the token to the back office and asks the scheduler for the work-order
    /// or work-request sync that the notifications call for.
    /// </summary>
    public class NotificationsService : INotificationsService
    {
        private readonly IBackOfficeConfigService backOfficeConfigService;
        private readonly object locker = new object();
        private readonly IMessageDialog messageDialog;
        private readonly INewControlService newControlService;
        private readonly HashSet<NotificationType> receivedTypes = new HashSet<NotificationType>();
        private readonly ISchedulerService schedulerService;
        private readonly IMainSettings settings;
        private bool pushTokenToSend;

        public NotificationsService(IMainSettings settings, IBackOfficeConfigService backOfficeConfigService, ISchedulerService schedulerService,
            INewControlService newControlService, IMessageDialog messageDialog)
        {
            this.settings = settings;
            this.backOfficeConfigService = backOfficeConfigService;
            this.schedulerService = schedulerService;
            this.newControlService = newControlService;
            this.messageDialog = messageDialog;
        }

        public bool CanTreatDatas { get; set; }

        public void NotificationReceived(NotificationType notificationType)
        {
            lock (locker)
                receivedTypes.Add(notificationType);
        }

        /// <summary>
        /// A message that arrives while the app runs is not shown by the system, so its text (or
        /// its title when it has none) is shown here.
        /// </summary>
        public void NotificationReceived(NotificationType notificationType, string title, string message)
        {
            NotificationReceived(notificationType);

            var text = string.IsNullOrEmpty(message) ? title : message;
            if (!string.IsNullOrEmpty(text))
                messageDialog.SendLightMessage(text);
        }

        /// <summary>
        /// The token is kept in the settings, where the login messages read it, and is sent to the
        /// back office at the next treatment.
        /// </summary>
        public void TokenReceived(string pushToken)
        {
            settings.PushToken = pushToken;
            lock (locker)
                pushTokenToSend = true;
        }

        /// <summary>
        /// Nothing is treated, and everything is kept, while no user is connected. A token whose
        /// sending fails is sent again at the next treatment.
        /// </summary>
        public async Task TreatDatas(CancellationToken cancellationToken)
        {
            if (!settings.UserConnected || cancellationToken.IsCancellationRequested)
                return;

            bool sendToken;
            List<NotificationType> types;
            lock (locker)
            {
                sendToken = pushTokenToSend;
                pushTokenToSend = false;
                types = receivedTypes.ToList();
                receivedTypes.Clear();
            }

            if (sendToken && !await backOfficeConfigService.UpdatePushToken(settings.PushToken))
            {
                lock (locker)
                    pushTokenToSend = true;
            }

            // As on the start to the home screen, each sync runs only when its count control is
            // enabled for the user.
            if (types.Any(IsAboutWorkOrders) && newControlService.GetControlInfoGeneral(ControlIdentifier.WorkOrderCount).Enabled)
                schedulerService.RequestSync(AsyncWorkType.WorkOrderSync, null, GetType().Name);
            if (types.Any(IsAboutWorkRequests) && newControlService.GetControlInfoGeneral(ControlIdentifier.ActionRequestCount).Enabled)
                schedulerService.RequestSync(AsyncWorkType.WorkRequestSync, null, GetType().Name);
        }

        private static bool IsAboutWorkOrders(NotificationType notificationType)
        {
            return notificationType == NotificationType.WorkOrderAlertTechnician
                || notificationType == NotificationType.WorkOrderAlertRequester
                || notificationType == NotificationType.WorkOrderUpdated;
        }

        private static bool IsAboutWorkRequests(NotificationType notificationType)
        {
            return notificationType == NotificationType.WorkRequestAlertRecipient
                || notificationType == NotificationType.WorkRequestUpdated;
        }
    }
}
