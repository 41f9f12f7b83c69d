/*
 * Extends the technician copy with the due and real intervention times. They are written only
 * after the base has copied Id, Achieved and RefTechnician and returned true.
 */
using DMA.Common.Models;

namespace CyveRo.Mobile.Core.Sal
{
    public class BackOfficeTechnicianSyncService : TechnicianSyncService<BackOfficeResourceTechnicianMobile>
    {
        public override bool SyncBaseProperties(BackOfficeResourceTechnicianMobile sourceInstance, BackOfficeResourceTechnicianMobile targetInstance)
        {
            if (base.SyncBaseProperties(sourceInstance, targetInstance))
            {
                // SourceInstance and TargetInstance were set by the base call above.
                TargetInstance.DueInterventionTime = SourceInstance.DueInterventionTime;
                TargetInstance.RealInterventionTime = SourceInstance.RealInterventionTime;

                return true;
            }

            return false;
        }
    }
}
