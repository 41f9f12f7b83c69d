/*
 * Picks the document field a default value targets; None comes first, so it is value 0 and the
 * default when nothing is assigned.
 */
namespace CyveRo.Mobile.Core.Helpers
{
    public enum DocumentFieldForDefaultValue
    {
        None,
        Store,
        WorkOrderClosureState,
        WorkOrderAcceptedState,
        WorkOrderPriority,
        WorkOrderState,
        WorkOrderType,
        WorkRequestPriority,
        WorkRequestDefaultRecipient,
        WorkRequestTechno,
        WorkRequestType,
        DefaultCurrency
    }
}
