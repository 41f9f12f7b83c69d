/*
 * Copies Id, IsArchived and Value from a source work request state onto a target.
 */
using CyveRo.Mobile.Core.Sal;
using DMA.Common.Models;

namespace CyveRo.Mobile.Core.Models
{
    public class WorkRequestStateSyncService : SyncService<WorkRequestState>
    {
        public WorkRequestStateSyncService()
        {
        }

        public override bool SyncBaseProperties(WorkRequestState sourceInstance, WorkRequestState targetInstance)
        {
            SourceInstance = sourceInstance;
            TargetInstance = targetInstance;
            // A null source returns false and writes nothing.
            if (SourceInstance is null)
            {
                return false;
            }
            // A null Id or Value becomes an empty string on the target.
            TargetInstance.Id = SourceInstance.Id ?? string.Empty;
            TargetInstance.IsArchived = SourceInstance.IsArchived;
            TargetInstance.Value = SourceInstance.Value ?? string.Empty;
            return true;
        }
    }
}
