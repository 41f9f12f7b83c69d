/*
 * Copies Id, WarnOnInvalidTask and WorkOrderStatesForWarn from the source parameters onto the
 * target. It returns true on every call.
 */
namespace CyveRo.Mobile.Core.Sal
{
    public class JobTaskParametersSyncService : SyncService<JobTaskParameters>
    {
        public override bool SyncBaseProperties(JobTaskParameters sourceInstance, JobTaskParameters targetInstance)
        {
            targetInstance.Id = sourceInstance.Id;
            targetInstance.WarnOnInvalidTask = sourceInstance.WarnOnInvalidTask;
            targetInstance.WorkOrderStatesForWarn = sourceInstance.WorkOrderStatesForWarn;
            return true;
        }
    }
}
