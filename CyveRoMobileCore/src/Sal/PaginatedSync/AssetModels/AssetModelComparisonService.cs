/*
 * Decides whether a local asset model matches the back-office one: both must be non-null, Id, Name
 * and BrandId must agree through StringHelper.StringAreBackOfficeEqual, and the Bodies collections
 * must match by BodyId. IsEqual keeps the arguments in inherited properties that both private
 * checks read, and the body check runs only when the base fields already agree.
 */
using System;
using System.Linq;
using CyveRo.Mobile.Core.Helpers;
using CyveRo.Mobile.Core.Models;

namespace CyveRo.Mobile.Core.Sal.PaginatedSync.AssetModels
{
    public class AssetModelComparisonService : BackOfficeComparisonService<BackOfficeAssetModel>
    {
        public override bool IsEqual(BackOfficeAssetModel currentInstance, BackOfficeAssetModel backOfficeInstance)
        {
            CurrentInstance = currentInstance;
            BackOfficeInstance = backOfficeInstance;

            if (BackOfficeInstance != null && CurrentInstance != null)
            {
                return BaseIsBackOfficeEqual() && BodiesAreBackOfficeEqual();
            }

            return false;
        }

        private bool BaseIsBackOfficeEqual()
        {
            return StringHelper.StringAreBackOfficeEqual(CurrentInstance.Id, BackOfficeInstance.Id)
                && StringHelper.StringAreBackOfficeEqual(CurrentInstance.Name, BackOfficeInstance.Name)
                && StringHelper.StringAreBackOfficeEqual(CurrentInstance.BrandId, BackOfficeInstance.BrandId);
        }

        private bool BodiesAreBackOfficeEqual()
        {
            // A null Bodies collection counts as zero, so null and empty are treated as equal.
            int count = CurrentInstance.Bodies?.Count() ?? 0;
            int backOfficeCount = BackOfficeInstance.Bodies?.Count() ?? 0;
            if (count != backOfficeCount)
                return false;
            if (count == 0)
                return true;

            bool equal = true;
            // Only BodyId is matched, and not one-to-one: local {A,B} against back office {A,C}
            // fails at B, but local {A,A} against {A,B} passes.
            foreach (var originalBody in CurrentInstance.Bodies)
            {
                var backOfficeBody = BackOfficeInstance.Bodies.FirstOrDefault(x => x.BodyId == originalBody.BodyId);
                if (backOfficeBody == null)
                {
                    equal = false;
                    break;
                }

            }

            return equal;
        }
    }
}
