/*
 * Decides whether a locally stored asset intervention history matches its back-office copy.
 * IsEqual stores both arguments in the inherited CurrentInstance and BackOfficeInstance
 * properties, which BaseIsBackOfficeEqual then reads, so they must be assigned before that check
 * runs.
 */
using CyveRo.Mobile.Core.Helpers;
using CyveRo.Mobile.Core.Models;

namespace CyveRo.Mobile.Core.Sal.PaginatedSync.AssetInterventionHistories
{
    public class AssetInterventionHistoriyComparisonService : BackOfficeComparisonService<BackOfficeAssetInterventionHistory>
    {
        public override bool IsEqual(BackOfficeAssetInterventionHistory currentInstance, BackOfficeAssetInterventionHistory backOfficeInstance)
        {
            CurrentInstance = currentInstance;
            BackOfficeInstance = backOfficeInstance;

            // A null on either side returns false, so two nulls also count as different.
            if (BackOfficeInstance != null && CurrentInstance != null)
            {
                return BaseIsBackOfficeEqual();
            }

            return false;
        }

        private bool BaseIsBackOfficeEqual()
        {
            // Seven string fields go through StringHelper.StringAreBackOfficeEqual and EndDate is
            // compared with ==; the && chain stops at the first field that differs.
            return StringHelper.StringAreBackOfficeEqual(CurrentInstance.Id, BackOfficeInstance.Id)
                && StringHelper.StringAreBackOfficeEqual(CurrentInstance.Code, BackOfficeInstance.Code)
                && StringHelper.StringAreBackOfficeEqual(CurrentInstance.LastTechnicianId, BackOfficeInstance.LastTechnicianId)
                && StringHelper.StringAreBackOfficeEqual(CurrentInstance.StateId, BackOfficeInstance.StateId)
                && StringHelper.StringAreBackOfficeEqual(CurrentInstance.TechnologyId, BackOfficeInstance.TechnologyId)
                && StringHelper.StringAreBackOfficeEqual(CurrentInstance.Title, BackOfficeInstance.Title)
                && StringHelper.StringAreBackOfficeEqual(CurrentInstance.TypeId, BackOfficeInstance.TypeId)
                && CurrentInstance.EndDate == BackOfficeInstance.EndDate;
        }
    }
}
