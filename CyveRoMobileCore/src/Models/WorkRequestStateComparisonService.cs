/*
 * Compares a local work request state with its back-office copy after storing both in the base
 * class's CurrentInstance and BackOfficeInstance.
 */
using CyveRo.Mobile.Core.Helpers;
using CyveRo.Mobile.Core.Sal;
using DMA.Common.Models;

namespace CyveRo.Mobile.Core.Models
{
    public class WorkRequestStateComparisonService : BackOfficeComparisonService<WorkRequestState>
    {
        public WorkRequestStateComparisonService()
        {
        }

        public override bool IsEqual(WorkRequestState currentInstance, WorkRequestState backOfficeInstance)
        {
            CurrentInstance = currentInstance;
            BackOfficeInstance = backOfficeInstance;
            // A null on either side gives false. Otherwise Id, IsArchived and Value must all
            // match; unlike work order states, there is no equivalence field to check.
            return !(BackOfficeInstance is null) && !(CurrentInstance is null) && 
                    CurrentInstance.Id.StringAreBackOfficeEqual(BackOfficeInstance.Id) && 
                    CurrentInstance.IsArchived == BackOfficeInstance.IsArchived && 
                    CurrentInstance.Value.StringAreBackOfficeEqual(BackOfficeInstance.Value);
        }
    }
}
