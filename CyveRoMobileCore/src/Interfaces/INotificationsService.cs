/*
 * Contract for push notifications: it accepts received notifications, with or without a title and
 * message, and new push tokens, and processes data through a cancellable TreatDatas beside a
 * settable CanTreatDatas flag.
 */
using System.Threading;
using System.Threading.Tasks;

namespace CyveRo.Mobile.Core.Interfaces
{
    public interface INotificationsService
    {
        bool CanTreatDatas { get; set; }
        void NotificationReceived(NotificationType notificationType);
        void NotificationReceived(NotificationType notificationType, string title, string message);
        void TokenReceived(string pushToken);
        Task TreatDatas(CancellationToken cancellationToken);
    }
}
