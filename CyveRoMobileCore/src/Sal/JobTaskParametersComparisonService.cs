/*
 * Compares job-task parameters on Id, WorkOrderStatesForWarn and WarnOnInvalidTask. The arguments
 * are read directly, without being stored on the base or checked for null, so both must be
 * non-null.
 */
using System.Runtime.CompilerServices;
using CyveRo.Mobile.Core.Helpers;

namespace CyveRo.Mobile.Core.Sal
{
    public class JobTaskParametersComparisonService : BackOfficeComparisonService<JobTaskParameters>
    {
        public override bool IsEqual(JobTaskParameters currentInstance, JobTaskParameters backOfficeInstance)
        {
            return currentInstance.Id.StringAreBackOfficeEqual(backOfficeInstance.Id) 
                   && currentInstance.WorkOrderStatesForWarn.StringAreBackOfficeEqual(backOfficeInstance.WorkOrderStatesForWarn) 
                   && currentInstance.WarnOnInvalidTask == backOfficeInstance.WarnOnInvalidTask;
        }
    }
}
