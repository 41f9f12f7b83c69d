/*
 * Copies a work type's Id, Value and IsAuthorized from source to target after storing both on the
 * base service. It returns false and leaves the target unchanged when the source is null.
 */
using DMA.Common.Models;
using CyveRo.Mobile.Core.Sal;

namespace CyveRo.Mobile.Core.Models
{
    public class WorkTypeSyncService : SyncService<WorkType>
    {
        public override bool SyncBaseProperties(WorkType sourceInstance, WorkType targetInstance)
        {
            SourceInstance = sourceInstance;
            TargetInstance = targetInstance;
            if (SourceInstance != null)
            {
                // The target must be non-null whenever the source is set, or this throws
                // NullReferenceException.
                TargetInstance.Id = SourceInstance.Id;
                TargetInstance.Value = SourceInstance.Value;
                TargetInstance.IsAuthorized = SourceInstance.IsAuthorized;
                return true;
            }
            return false;
        }
    }
}
