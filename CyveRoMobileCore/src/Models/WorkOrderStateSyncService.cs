/*
 * Copies the synchronised fields of one work order state onto another and returns whether the copy
 * happened.
 */
using CyveRo.Mobile.Core.Sal;
using DMA.Common.Models;

namespace CyveRo.Mobile.Core.Models
{
    public class WorkOrderStateSyncService : SyncService<WorkOrderState>
    {
        public WorkOrderStateSyncService()
        {
        }

        public override bool SyncBaseProperties(WorkOrderState sourceInstance, WorkOrderState targetInstance)
        {
            SourceInstance = sourceInstance;
            TargetInstance = targetInstance;
            // A null source returns false before anything is written, so the target keeps its old
            // values.
            if (SourceInstance is null)
            {
                return false;
            }
            // A null Id or Value is stored as an empty string, so after a sync the target never
            // holds null in these two fields.
            TargetInstance.Id = SourceInstance.Id ?? string.Empty;
            TargetInstance.IsArchived = SourceInstance.IsArchived;
            TargetInstance.WorkStateEquivalence = SourceInstance.WorkStateEquivalence;
            TargetInstance.Value = SourceInstance.Value ?? string.Empty;
            return true;
        }
    }
}
