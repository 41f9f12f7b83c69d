/*
 * Compares a local work type with its back-office copy. Both are first stored on the base service.
 * The two count as equal only when neither is null, Id and Value pass StringHelper's back-office
 * equality, and IsAuthorized matches exactly.
 */
using DMA.Common.Models;
using CyveRo.Mobile.Core.Helpers;
using CyveRo.Mobile.Core.Sal;

namespace CyveRo.Mobile.Core.Models
{
    public class WorkTypeComparisonService : BackOfficeComparisonService<WorkType>
    {
        public override bool IsEqual(WorkType currentInstance, WorkType backOfficeInstance)
        {
            CurrentInstance = currentInstance;
            BackOfficeInstance = backOfficeInstance;
            return BackOfficeInstance != null && CurrentInstance != null &&
                StringHelper.StringAreBackOfficeEqual(CurrentInstance.Id, BackOfficeInstance.Id) &&
                StringHelper.StringAreBackOfficeEqual(CurrentInstance.Value, BackOfficeInstance.Value) &&
                CurrentInstance.IsAuthorized == BackOfficeInstance.IsAuthorized;
        }
    }
}
