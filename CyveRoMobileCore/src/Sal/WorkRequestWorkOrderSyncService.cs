/*
 * Copies the fields that link a work request to a work order from a source record onto a target
 * record, for the generic sync service.
 */
using DMA.Common.Models;

namespace CyveRo.Mobile.Core.Sal
{
    public class WorkRequestWorkOrderSyncService : SyncService<BackOfficeWorkRequestWorkOrder>
    {
        public WorkRequestWorkOrderSyncService()
        { }

        /// <summary>
        /// Both records are kept in SourceInstance and TargetInstance. A null source copies nothing
        /// and returns false. The target must not be null when the source is present.
        /// </summary>
        public override bool SyncBaseProperties(BackOfficeWorkRequestWorkOrder sourceInstance, BackOfficeWorkRequestWorkOrder targetInstance)
        {
            SourceInstance = sourceInstance;
            TargetInstance = targetInstance;

            if (SourceInstance != null)
            {
                TargetInstance.WorkRequestId = SourceInstance.WorkRequestId;
                TargetInstance.WorkOrderId = SourceInstance.WorkOrderId;
                TargetInstance.WorkOrderCode = SourceInstance.WorkOrderCode;
                TargetInstance.WorkOrderName = SourceInstance.WorkOrderName;
                TargetInstance.WorkOrderStateId = SourceInstance.WorkOrderStateId;
                TargetInstance.WorkOrderDueStartDate = SourceInstance.WorkOrderDueStartDate;
                return true;
            }
            return false;
        }
    }
}
