/*
 * Decides whether a locally stored asset brand matches its back-office copy. IsEqual first stores
 * both arguments in the shared CurrentInstance and BackOfficeInstance properties, and the two
 * private checks then read those properties, so IsEqual must run before either check. Two brands
 * match only when both are non-null, their Id and Name compare equal through StringHelper, and
 * their Bodies lists have the same count with every local BodyId present on the back-office side.
 */
using CyveRo.Mobile.Core.Helpers;
using CyveRo.Mobile.Core.Models;
using System.Linq;

namespace CyveRo.Mobile.Core.Sal.PaginatedSync.AssetBrands
{
    public class AssetBrandComparisonService : BackOfficeComparisonService<BackOfficeAssetBrand>
    {
        public override bool IsEqual(BackOfficeAssetBrand currentInstance, BackOfficeAssetBrand backOfficeInstance)
        {
            CurrentInstance = currentInstance;
            BackOfficeInstance = backOfficeInstance;

            // If either side is null the result is false, and because && short-circuits, the
            // helper checks never see a null instance.
            if (BackOfficeInstance != null && CurrentInstance != null &&
                BaseIsBackOfficeEqual() &&
                BodiesAreBackOfficeEqual()
                )
            {
                return true;
            }

            return false;

        }

        private bool BaseIsBackOfficeEqual()
        {
            return
                StringHelper.StringAreBackOfficeEqual(CurrentInstance.Id, BackOfficeInstance.Id)
                && StringHelper.StringAreBackOfficeEqual(CurrentInstance.Name, BackOfficeInstance.Name);
        }

        private bool BodiesAreBackOfficeEqual()
        {
            // A null Bodies list counts as zero, so a null list and an empty list compare equal.
            var bodiesCount = CurrentInstance.Bodies?.Count() ?? 0;
            var bodiesNewCount = BackOfficeInstance.Bodies?.Count() ?? 0;

            if (bodiesCount != bodiesNewCount)
                return false;

            if (bodiesCount == 0)
                return true;

            bool toRet = true;
            // Only BodyId is compared: local {1,2} against back-office {2,1} matches, while {1,2}
            // against {1,3} stops at body 2 and returns false.
            foreach (var originalBody in CurrentInstance.Bodies)
            {
                var backOfficeBody = BackOfficeInstance.Bodies.FirstOrDefault(x => x.BodyId == originalBody.BodyId);
                if (backOfficeBody == null)
                {
                    toRet = false;
                    break;
                }
            }
            return toRet;
        }
    }
}
