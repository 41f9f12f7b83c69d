/*
 * Decides whether a local body–category link matches its back-office copy by comparing BodyId and
 * CategoryId with StringAreBackOfficeEqual.
 */
using CyveRo.Mobile.Core.Helpers;
using CyveRo.Mobile.Core.Sal;

namespace CyveRo.Mobile.Core.Models
{
    public class BodyCategoryComparisonService : BackOfficeComparisonService<BodyCategory>
    {
        public override bool IsEqual(BodyCategory currentInstance, BodyCategory backOfficeInstance)
        {
            // Both arguments are stored on the base class before comparing.
            CurrentInstance = currentInstance;
            BackOfficeInstance = backOfficeInstance;

            // A null on either side gives false, and the id comparisons are skipped.
            return BackOfficeInstance !=null && CurrentInstance != null
                && CurrentInstance.BodyId.StringAreBackOfficeEqual(BackOfficeInstance.BodyId)
                && CurrentInstance.CategoryId.StringAreBackOfficeEqual(BackOfficeInstance.CategoryId);
        }
    }
}
