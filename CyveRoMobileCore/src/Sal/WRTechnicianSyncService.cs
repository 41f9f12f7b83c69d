/*
 * Converts a work-order technician into a work-request technician by copying Id, Achieved and
 * RefTechnician.
 */
using CyveRo.Mobile.Core.Models;

namespace CyveRo.Mobile.Core.Sal
{
    public class WRTechnicianSyncService : SyncService<WOTechnician, WRTechnician>
    {
        public override bool SyncBaseProperties(WOTechnician sourceInstance, WRTechnician targetInstance)
        {
            SourceInstance = sourceInstance;
            TargetInstance = targetInstance;

            // Returns false if either side is null. A null Id stays null here, unlike in the
            // same-type technician copy.
            if (SourceInstance != null && TargetInstance != null)
            {
                targetInstance.Id = sourceInstance.Id;
                targetInstance.Achieved = sourceInstance.Achieved;
                targetInstance.RefTechnician = sourceInstance.RefTechnician;

                return true;
            }

            return false;
        }
    }
}
