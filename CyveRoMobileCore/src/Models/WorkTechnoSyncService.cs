/*
 * Overwrites a target work technology with the source's Id, Value and IsAuthorized, the same three
 * fields the comparison checks.
 */
using DMA.Common.Interfaces;
using DMA.Common.ModelsAbstractClass;
using DMA.Common.UtilsAbstractClass;
using CyveRo.Mobile.Core.Sal;

namespace CyveRo.Mobile.Core.Models
{
    #region SYNC TECHNOLOGY SERVICE
    public class WorkTechnoSyncService : SyncService<WorkTechno>
    {
        #region METHODS
        /// <summary>
        /// Values are copied as they are, nulls included, unlike the title and state syncers; a
        /// null source returns false and changes nothing.
        /// </summary>
        public override bool SyncBaseProperties(WorkTechno sourceInstance, WorkTechno targetInstance)
        {
            SourceInstance = sourceInstance;
            TargetInstance = targetInstance;
            if (SourceInstance != null)
            {
                TargetInstance.Id = SourceInstance.Id;
                TargetInstance.Value = SourceInstance.Value;
                TargetInstance.IsAuthorized = SourceInstance.IsAuthorized;
                return true;
            }
            return false;
        }
        #endregion
    }
    #endregion
}
