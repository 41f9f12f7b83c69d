/*
 * Names the parts of inventories, job tasks, work orders and work requests that can be compared
 * separately with the back office.
 */
namespace CyveRo.Mobile.Core.Sal
{
    public enum BackOfficeComparisonType
    {
        InventoryBase,
        InventoryParts,
        JobTaskBase,
        JobTaskFiles,
        WorkOrderBase,
        WorkOrderTasks,
        WorkOrderJobTasks,
        WorkOrderFiles,
        WorkRequestBase
    }
}
