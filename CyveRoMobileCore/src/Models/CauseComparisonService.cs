/*
 * Decides whether a local cause matches its back-office copy by comparing both Id and Value with
 * StringAreBackOfficeEqual.
 */
using CyveRo.Mobile.Core.Helpers;
using CyveRo.Mobile.Core.Sal;

namespace CyveRo.Mobile.Core.Models
{
    public class CauseComparisonService : BackOfficeComparisonService<Cause>
    {
        public override bool IsEqual(Cause currentInstance, Cause backOfficeInstance)
        {
            // Both arguments are stored on the base class before comparing.
            CurrentInstance = currentInstance;
            BackOfficeInstance = backOfficeInstance;

            // A null on either side gives false, and the field comparisons are skipped.
            return BackOfficeInstance != null && CurrentInstance != null
                && CurrentInstance.Id.StringAreBackOfficeEqual(BackOfficeInstance.Id)
                && CurrentInstance.Value.StringAreBackOfficeEqual(BackOfficeInstance.Value);
        }
    }
}
