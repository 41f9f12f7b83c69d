/*
 * Abstract base for syncing any labour type derived from WorkOrderLabourMobile. Subclasses inherit
 * this copy of the common labour fields.
 */
using DMA.Common.Models;

namespace CyveRo.Mobile.Core.Sal
{
    public abstract class LabourSyncService<TLabour> : SyncService<TLabour> where TLabour : WorkOrderLabourMobile
    {
        protected LabourSyncService() { }
        public override bool SyncBaseProperties(TLabour sourceInstance, TLabour targetInstance)
        {
            SourceInstance = sourceInstance;
            TargetInstance = targetInstance;

            // A null source returns false with the target left as it was.
            if (SourceInstance is null)
            {
                return false;
            }
            // Only Id is replaced with an empty string when null. TechnicianId and CategoryId are
            // copied as they are, so a null stays null.
            TargetInstance.Id = SourceInstance.Id ?? string.Empty;
            TargetInstance.IsAchieved = SourceInstance.IsAchieved;
            TargetInstance.TechnicianId = SourceInstance.TechnicianId;
            TargetInstance.CategoryId = SourceInstance.CategoryId;
            TargetInstance.BeginDateTime = SourceInstance.BeginDateTime;
            return true;

        }
    }
}
