/*
 * Checks whether a local asset intervention history entry matches its back-office copy. IsEqual
 * stores both instances and rules out nulls before DoesPropertiesMatch compares the fields.
 */
using CyveRo.Mobile.Core.Helpers;
using CyveRo.Mobile.Core.Models;

namespace CyveRo.Mobile.Core.Sal.PaginatedSync.AssetInterventionHistories
{
    public class AssetInterventionHistoryComparisonService : BackOfficeComparisonService<BackOfficeAssetInterventionHistory>
    {
        public AssetInterventionHistoryComparisonService() { }

        public override bool IsEqual(BackOfficeAssetInterventionHistory currentInstance, BackOfficeAssetInterventionHistory backOfficeInstance)
        {
            CurrentInstance = currentInstance;
            BackOfficeInstance = backOfficeInstance;

            return !(BackOfficeInstance is null) && !(CurrentInstance is null) && DoesPropertiesMatch();
        }

        /// <summary>
        /// Reads CurrentInstance and BackOfficeInstance without null checks, so it relies on
        /// IsEqual having assigned them and checked both first. Seven string fields go through
        /// StringAreBackOfficeEqual, while EndDate is compared with ==.
        /// </summary>
        private bool DoesPropertiesMatch()
        {
            return CurrentInstance.Id.StringAreBackOfficeEqual(BackOfficeInstance.Id) &&
                        CurrentInstance.Code.StringAreBackOfficeEqual(BackOfficeInstance.Code) &&
                        CurrentInstance.LastTechnicianId.StringAreBackOfficeEqual(BackOfficeInstance.LastTechnicianId) &&
                        CurrentInstance.EndDate == BackOfficeInstance.EndDate &&
                        CurrentInstance.StateId.StringAreBackOfficeEqual(BackOfficeInstance.StateId) &&
                        CurrentInstance.TechnologyId.StringAreBackOfficeEqual(BackOfficeInstance.TechnologyId) &&
                        CurrentInstance.Title.StringAreBackOfficeEqual(BackOfficeInstance.Title) &&
                        CurrentInstance.TypeId.StringAreBackOfficeEqual(BackOfficeInstance.TypeId);
        }
    }
}
