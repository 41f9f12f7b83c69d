/*
 * Checks whether a local work order state matches its back-office copy. It first stores both
 * instances in the base class's CurrentInstance and BackOfficeInstance properties, then compares
 * their fields.
 */
using CyveRo.Mobile.Core.Helpers;
using CyveRo.Mobile.Core.Sal;
using DMA.Common.Models;

namespace CyveRo.Mobile.Core.Models
{
    public class WorkOrderStateComparisonService : BackOfficeComparisonService<WorkOrderState>
    {
        public WorkOrderStateComparisonService()
        {
        }

        public override bool IsEqual(WorkOrderState currentInstance, WorkOrderState backOfficeInstance)
        {
            CurrentInstance = currentInstance;
            BackOfficeInstance = backOfficeInstance;
            // A null on either side gives false. Otherwise Id, IsArchived, WorkStateEquivalence
            // and Value must all match, and the two string fields are compared through
            // StringAreBackOfficeEqual.
            return !(BackOfficeInstance is null) && !(CurrentInstance is null) && 
                    CurrentInstance.Id.StringAreBackOfficeEqual(BackOfficeInstance.Id) && 
                    CurrentInstance.IsArchived == BackOfficeInstance.IsArchived && CurrentInstance.WorkStateEquivalence == BackOfficeInstance.WorkStateEquivalence && 
                    CurrentInstance.Value.StringAreBackOfficeEqual(BackOfficeInstance.Value);
        }
    }
}
