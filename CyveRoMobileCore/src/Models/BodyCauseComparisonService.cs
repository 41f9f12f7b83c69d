/*
 * Decides whether a local body–cause link matches its back-office copy by comparing BodyId and
 * CauseId with StringAreBackOfficeEqual.
 */
using CyveRo.Mobile.Core.Helpers;
using CyveRo.Mobile.Core.Sal;

namespace CyveRo.Mobile.Core.Models
{
    public class BodyCauseComparisonService : BackOfficeComparisonService<BodyCause>
    {
        public override bool IsEqual(BodyCause currentInstance, BodyCause backOfficeInstance)
        {
            // Both arguments are stored on the base class before comparing.
            CurrentInstance = currentInstance;
            BackOfficeInstance = backOfficeInstance;

            // A null on either side gives false, and the id comparisons are skipped.
            return BackOfficeInstance != null && CurrentInstance != null
                && CurrentInstance.BodyId.StringAreBackOfficeEqual(BackOfficeInstance.BodyId)
                && CurrentInstance.CauseId.StringAreBackOfficeEqual(BackOfficeInstance.CauseId);
        }
    }
}
