/*
 * Shared back-office comparison for any labour type derived from WorkOrderLabourMobile. Derived
 * services such as the back-office work order labour comparison add their own fields on top of it.
 */
using CyveRo.Mobile.Core.Helpers;
using DMA.Common.Models;

namespace CyveRo.Mobile.Core.Sal
{
    public class LabourComparisonService<TLabour> : BackOfficeComparisonService<TLabour> where TLabour : WorkOrderLabourMobile
    {
        public LabourComparisonService()
        {
        }

        public override bool IsEqual(TLabour currentInstance, TLabour backOfficeInstance)
        {
            CurrentInstance = currentInstance;
            BackOfficeInstance = backOfficeInstance;

            // A null on either side gives false. Otherwise Id, CategoryId, TechnicianId,
            // BeginDateTime and IsAchieved must all match. These are the same five fields that
            // LabourSyncService copies.
            return !(BackOfficeInstance is null) && !(CurrentInstance is null) &&
                CurrentInstance.Id.StringAreBackOfficeEqual(BackOfficeInstance.Id)
                && CurrentInstance.CategoryId.StringAreBackOfficeEqual(BackOfficeInstance.CategoryId)
                && CurrentInstance.TechnicianId.StringAreBackOfficeEqual(BackOfficeInstance.TechnicianId)
                && CurrentInstance.BeginDateTime.Equals(BackOfficeInstance.BeginDateTime)
                && CurrentInstance.IsAchieved == BackOfficeInstance.IsAchieved;

        }
    }
}
