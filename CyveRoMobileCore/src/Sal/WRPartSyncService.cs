/*
 * Converts a work-order part into a work-request part by copying id, code, achieved flag, and the
 * part, store and unit ids.
 */
using CyveRo.Mobile.Core.Models;

namespace CyveRo.Mobile.Core.Sal
{
    public class WRPartSyncService : SyncService<WOPart, WRPart>
    {
        public override bool SyncBaseProperties(WOPart sourceInstance, WRPart targetInstance)
        {
            SourceInstance = sourceInstance;
            TargetInstance = targetInstance;

            // Both sides are checked, so a null target returns false. Strings are copied as they
            // are, nulls included, unlike the same-type part copy.
            if (SourceInstance != null && TargetInstance != null)
            {
                targetInstance.Id = sourceInstance.Id;
                targetInstance.Code = sourceInstance.Code;
                targetInstance.Achieved = sourceInstance.Achieved;
                targetInstance.PartId = sourceInstance.PartId;
                targetInstance.StoreId = sourceInstance.StoreId;
                targetInstance.UnitId = sourceInstance.UnitId;

                return true;
            }

            return false;
        }
    }
}
