/*
 * Copies a task's code, id, order, state and value onto another task. It returns true only when
 * the source is non-null, and the target must then be non-null since it is written without a
 * check.
 */
using DMA.Common.Models;

namespace CyveRo.Mobile.Core.Sal
{
    public class TaskSyncService : SyncService<TaskMobileAbstract>
    {
        public override bool SyncBaseProperties(TaskMobileAbstract sourceInstance, TaskMobileAbstract targetInstance)
        {
            SourceInstance = sourceInstance;
            TargetInstance = targetInstance;

            if (SourceInstance != null)
            {
                TargetInstance.Code = SourceInstance.Code;
                TargetInstance.Id = SourceInstance.Id;
                TargetInstance.Order = SourceInstance.Order;
                TargetInstance.State = SourceInstance.State;
                TargetInstance.Value = SourceInstance.Value;

                return true;
            }

            return false;
        }
    }
}
