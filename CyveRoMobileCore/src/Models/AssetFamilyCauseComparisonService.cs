/*
 * Decides whether a local asset family–cause link matches its back-office copy by comparing both
 * ids with StringAreBackOfficeEqual.
 */
using CyveRo.Mobile.Core.Helpers;
using CyveRo.Mobile.Core.Sal;

namespace CyveRo.Mobile.Core.Models
{
    public class AssetFamilyCauseComparisonService : BackOfficeComparisonService<AssetFamilyCause>
    {
        public override bool IsEqual(AssetFamilyCause currentInstance, AssetFamilyCause backOfficeInstance)
        {
            // Both arguments are stored on the base class before the comparison runs.
            CurrentInstance = currentInstance;
            BackOfficeInstance = backOfficeInstance;

            // A null on either side gives false, and the id comparisons are skipped.
            return BackOfficeInstance != null && CurrentInstance != null
                && CurrentInstance.AssetFamillyId.StringAreBackOfficeEqual(BackOfficeInstance.AssetFamillyId)
                && CurrentInstance.CauseId.StringAreBackOfficeEqual(BackOfficeInstance.CauseId);
        }
    }
}
