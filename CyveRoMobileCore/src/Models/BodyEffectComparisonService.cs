/*
 * Decides whether a local body–effect link matches its back-office copy by comparing BodyId and
 * EffectId with StringAreBackOfficeEqual.
 */
using CyveRo.Mobile.Core.Helpers;
using CyveRo.Mobile.Core.Sal;

namespace CyveRo.Mobile.Core.Models
{
    public class BodyEffectComparisonService : BackOfficeComparisonService<BodyEffect>
    {
        public override bool IsEqual(BodyEffect currentInstance, BodyEffect backOfficeInstance)
        {
            // Both arguments are stored on the base class before comparing.
            CurrentInstance = currentInstance;
            BackOfficeInstance = backOfficeInstance;

            // A null on either side gives false, and the id comparisons are skipped.
            return BackOfficeInstance != null && CurrentInstance != null
                && CurrentInstance.BodyId.StringAreBackOfficeEqual(BackOfficeInstance.BodyId)
                && CurrentInstance.EffectId.StringAreBackOfficeEqual(BackOfficeInstance.EffectId);
        }
    }
}
