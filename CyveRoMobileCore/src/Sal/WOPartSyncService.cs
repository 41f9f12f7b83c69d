/*
 * Extends the part copy with due and real quantities. These are written only after the base part
 * copy succeeded and set SourceInstance and TargetInstance.
 */
using DMA.Common.Models;

namespace CyveRo.Mobile.Core.Sal
{
    public class WOPartSyncService : PartSyncService<BackOfficeResourcePart>
    {
        public override bool SyncBaseProperties(BackOfficeResourcePart sourceInstance, BackOfficeResourcePart targetInstance)
        {
            if (base.SyncBaseProperties(sourceInstance, targetInstance))
            {
                TargetInstance.DueQuantity = SourceInstance.DueQuantity;
                TargetInstance.RealQuantity = SourceInstance.RealQuantity;

                return true;
            }

            return false;
        }
    }
}
