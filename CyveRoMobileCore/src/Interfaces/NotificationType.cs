/*
 * Kinds of notification. The values are set explicitly, so reordering the members does not change
 * their numbers.
 */
namespace CyveRo.Mobile.Core.Interfaces
{
    public enum NotificationType
    {
        None = 0,
        Unknown = 1,
        WorkOrderAlertTechnician = 2,
        WorkOrderAlertRequester = 3,
        WorkRequestAlertRecipient = 4,
        WorkRequestUpdated = 5,
        WorkOrderUpdated = 6
    }
}
