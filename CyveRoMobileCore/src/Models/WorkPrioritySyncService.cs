/*
 * Overwrites a target work priority with the source's Id, Value, Archived, Priority and
 * PriorityColor, the same fields the comparison service checks.
 */
using DMA.Common.Interfaces;
using DMA.Common.ModelsAbstractClass;
using DMA.Common.UtilsAbstractClass;
using CyveRo.Mobile.Core.Sal;

namespace CyveRo.Mobile.Core.Models
{
    public class WorkPrioritySyncService : SyncService<WorkPriority>
    {
        #region METHODS
        /// <summary>
        /// A null source returns false and leaves the target as it was; otherwise the values are
        /// copied, nulls included, and true is returned.
        /// </summary>
        public override bool SyncBaseProperties(WorkPriority sourceInstance, WorkPriority targetInstance)
        {
            SourceInstance = sourceInstance;
            TargetInstance = targetInstance;
            if (SourceInstance != null)
            {
                TargetInstance.Id = SourceInstance.Id;
                TargetInstance.Value = SourceInstance.Value;
                TargetInstance.Archived = SourceInstance.Archived;
                TargetInstance.Priority = SourceInstance.Priority;
                TargetInstance.PriorityColor = SourceInstance.PriorityColor;
                return true;
            }
            return false;
        }
        #endregion
    }
}
