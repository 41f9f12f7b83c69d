/*
 * Copies Id and Value from a source work request title onto a target.
 */
using DMA.Common.Interfaces;
using DMA.Common.ModelsAbstractClass;
using DMA.Common.UtilsAbstractClass;
using CyveRo.Mobile.Core.Sal;

namespace CyveRo.Mobile.Core.Models
{
    public class WorkRequestTitleSyncService : SyncService<WorkRequestTitle>
    {
        #region METHODS
        /// <summary>
        /// Null source values are replaced by empty strings, so the target never receives a null Id
        /// or Value; a null source returns false without touching the target.
        /// </summary>
        public override bool SyncBaseProperties(WorkRequestTitle sourceInstance, WorkRequestTitle targetInstance)
        {
            SourceInstance = sourceInstance;
            TargetInstance = targetInstance;
            if (SourceInstance != null)
            {
                TargetInstance.Id = SourceInstance.Id ?? string.Empty;
                TargetInstance.Value = SourceInstance.Value ?? string.Empty;
                return true;
            }
            return false;
        }
        #endregion
    }
}
