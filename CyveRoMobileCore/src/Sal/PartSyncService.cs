/*
 * Base copy for part types that assigns Id, Achieved, Code, PartId, StoreId and UnitId. Subclasses
 * such as the work-order part service add their own fields after this returns true.
 */
using DMA.Common.Models;

namespace CyveRo.Mobile.Core.Sal
{
    public abstract class PartSyncService<TPart> : SyncService<TPart>
        where TPart : ResourcePart
    {
        public override bool SyncBaseProperties(TPart sourceInstance, TPart targetInstance)
        {
            SourceInstance = sourceInstance;
            TargetInstance = targetInstance;

            if (SourceInstance != null)
            {
                // Each string uses ??, so a null in the source arrives in the target as
                // string.Empty, never as null.
                TargetInstance.Id = SourceInstance.Id ?? string.Empty;
                TargetInstance.Achieved = SourceInstance.Achieved;
                TargetInstance.Code = SourceInstance.Code ?? string.Empty;
                TargetInstance.PartId = SourceInstance.PartId ?? string.Empty;
                TargetInstance.StoreId = SourceInstance.StoreId ?? string.Empty;
                TargetInstance.UnitId = SourceInstance.UnitId ?? string.Empty;

                return true;
            }
            return false;
        }
    }
}
