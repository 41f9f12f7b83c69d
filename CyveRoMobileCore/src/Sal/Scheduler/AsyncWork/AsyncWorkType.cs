/*
 * Kinds of background work: a sync or a send for each entity type. Unknown comes first and so
 * takes the default value 0.
 */
namespace CyveRo.Mobile.Core.Sal.Scheduler.AsyncWork
{
    public enum AsyncWorkType
    {
        Unknown,
        WorkOrderSync,
        WorkRequestSync,
        WorkOrderSend,
        WorkRequestSend,
        AssetSync,
        PartSync,
        StoreSync,
        StorageLocationSync,
        InventorySync,
        InventorySend
    }
}
