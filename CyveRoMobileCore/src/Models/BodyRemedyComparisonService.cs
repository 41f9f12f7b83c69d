/*
 * Decides whether a local body–remedy link matches its back-office copy by comparing BodyId and
 * RemedyId with StringAreBackOfficeEqual.
 */
using CyveRo.Mobile.Core.Helpers;
using CyveRo.Mobile.Core.Sal;

namespace CyveRo.Mobile.Core.Models
{
    public class BodyRemedyComparisonService : BackOfficeComparisonService<BodyRemedy>
    {
        public override bool IsEqual(BodyRemedy currentInstance, BodyRemedy backOfficeInstance)
        {
            // Both arguments are stored on the base class before comparing.
            CurrentInstance = currentInstance;
            BackOfficeInstance = backOfficeInstance;

            // A null on either side gives false, and the id comparisons are skipped.
            return BackOfficeInstance != null && CurrentInstance != null
                && CurrentInstance.BodyId.StringAreBackOfficeEqual(BackOfficeInstance.BodyId)
                && CurrentInstance.RemedyId.StringAreBackOfficeEqual(BackOfficeInstance.RemedyId);
        }
    }
}
