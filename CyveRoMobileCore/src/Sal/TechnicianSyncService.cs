/*
 * Base copy for technician types that copies Id, Achieved and RefTechnician, storing a null Id as
 * string.Empty. Subclasses such as the back-office technician service extend it after a true
 * result.
 */
using DMA.Common.Models;

namespace CyveRo.Mobile.Core.Sal
{
    public abstract class TechnicianSyncService<TTechnician> : SyncService<TTechnician>
        where TTechnician: ResourceTechnicianMobile
    {
        public override bool SyncBaseProperties(TTechnician sourceInstance, TTechnician targetInstance)
        {
            SourceInstance = sourceInstance;
            TargetInstance = targetInstance;

            if (SourceInstance != null)
            {
                TargetInstance.Id = SourceInstance.Id ?? string.Empty;
                TargetInstance.Achieved = SourceInstance.Achieved;
                TargetInstance.RefTechnician = SourceInstance.RefTechnician;

                return true;
            }
            return false;
        }
    }
}
