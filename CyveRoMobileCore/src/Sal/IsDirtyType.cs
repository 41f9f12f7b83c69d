/*
 * Names the back-office work-order areas tracked as dirty: a base entry plus one entry for each
 * area queried by the work-order dirty service.
 */
namespace CyveRo.Mobile.Core.Sal
{
    public enum IsDirtyType
    {
        BackOfficeWorkOrderBase,
        BackOfficeWorkOrderTasks,
        BackOfficeWorkOrderJobTasks,
        BackOfficeWorkOrderFiles,
        BackOfficeWorkOrderMeters,
        BackOfficeWorkOrderSignatures,
        BackOfficeWorkOrderParts,
        BackOfficeWorkOrderTechnician
    }
}
