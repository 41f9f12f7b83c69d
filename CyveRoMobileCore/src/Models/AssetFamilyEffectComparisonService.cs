/*
 * Decides whether a local asset family–effect link matches its back-office copy by comparing both
 * ids with StringAreBackOfficeEqual.
 */
using CyveRo.Mobile.Core.Helpers;
using CyveRo.Mobile.Core.Sal;

namespace CyveRo.Mobile.Core.Models
{
    public class AssetFamilyEffectComparisonService : BackOfficeComparisonService<AssetFamilyEffect>
    {
        public override bool IsEqual(AssetFamilyEffect currentInstance, AssetFamilyEffect backOfficeInstance)
        {
            // Both arguments are stored on the base class before the comparison runs.
            CurrentInstance = currentInstance;
            BackOfficeInstance = backOfficeInstance;

            // A null on either side gives false, and the id comparisons are skipped.
            return BackOfficeInstance != null && CurrentInstance != null
                && CurrentInstance.AssetFamillyId.StringAreBackOfficeEqual(BackOfficeInstance.AssetFamillyId)
                && CurrentInstance.EffectId.StringAreBackOfficeEqual(BackOfficeInstance.EffectId);
        }
    }
}
