/*
 * Checks whether a local link between a work request and a work order matches the back-office
 * copy. It stores both instances in the base properties, then compares the IDs, code, name, state
 * and due start date.
 */
using CyveRo.Mobile.Core.Helpers;
using DMA.Common.Models;

namespace CyveRo.Mobile.Core.Sal.BackOfficeComparison
{
    public class WorkRequestWorkOrderComparisonService : BackOfficeComparisonService<BackOfficeWorkRequestWorkOrder>
    {
        public WorkRequestWorkOrderComparisonService()
        {
        }

        public override bool IsEqual(BackOfficeWorkRequestWorkOrder currentInstance, BackOfficeWorkRequestWorkOrder backOfficeInstance)
        {
            CurrentInstance = currentInstance;
            BackOfficeInstance = backOfficeInstance;
            // A null on either side gives false. The string fields go through
            // StringAreBackOfficeEqual, and the due start dates are compared as DateTimeOffset
            // values, which compare instants. For example, 10:00 at +02:00 equals 08:00 at +00:00.
            return !(BackOfficeInstance is null) && !(CurrentInstance is null) && 
                    CurrentInstance.WorkRequestId.StringAreBackOfficeEqual(BackOfficeInstance.WorkRequestId) 
                    && CurrentInstance.WorkOrderId.StringAreBackOfficeEqual(BackOfficeInstance.WorkOrderId) 
                    && CurrentInstance.WorkOrderCode.StringAreBackOfficeEqual(BackOfficeInstance.WorkOrderCode)
                    && CurrentInstance.WorkOrderName.StringAreBackOfficeEqual(BackOfficeInstance.WorkOrderName)
                    && CurrentInstance.WorkOrderStateId.StringAreBackOfficeEqual(BackOfficeInstance.WorkOrderStateId)
                    && CurrentInstance.WorkOrderDueStartDate == BackOfficeInstance.WorkOrderDueStartDate;
        }
    }
}
