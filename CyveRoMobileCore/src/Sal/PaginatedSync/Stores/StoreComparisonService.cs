/*
 * Decides whether a local store matches its back-office copy: Id, Code and Name must agree under
 * StringHelper.StringAreBackOfficeEqual, then both body lists must match by RefBody. IsEqual
 * writes its arguments into the inherited CurrentInstance and BackOfficeInstance, which both
 * private checks read, so those checks depend on IsEqual having set them first.
 */
using System;
using System.Linq;
using CyveRo.Mobile.Core.Helpers;
using CyveRo.Mobile.Core.Models;

namespace CyveRo.Mobile.Core.Sal.PaginatedSync.Stores
{
    public class StoreComparisonService : BackOfficeComparisonService<BackOfficeStore>
    {
        public override bool IsEqual(BackOfficeStore currentInstance, BackOfficeStore backOfficeInstance)
        {
            CurrentInstance = currentInstance;
            BackOfficeInstance = backOfficeInstance;

            // A missing side on either end counts as unequal, and the && skips the body check once
            // Id, Code or Name already differ.
            if (BackOfficeInstance != null && CurrentInstance != null)
                return BaseIsBackOfficeEqual() && BodiesAreBackOfficeEqual();

            return false;
        }

        private bool BaseIsBackOfficeEqual()
        {
            return StringHelper.StringAreBackOfficeEqual(CurrentInstance.Id, BackOfficeInstance.Id)
                    && StringHelper.StringAreBackOfficeEqual(CurrentInstance.Code, BackOfficeInstance.Code)
                    && StringHelper.StringAreBackOfficeEqual(CurrentInstance.Name, BackOfficeInstance.Name);

        }

        private bool BodiesAreBackOfficeEqual()
        {
            // Null body lists count as zero, so null and empty match; with equal counts, each
            // current RefBody need only exist somewhere on the back-office side, so current A, A
            // against back-office A, B passes.
            var currInstBodiesCount = CurrentInstance.Bodies?.Count() ?? 0;
            var backOfficeInstBodiesCount = BackOfficeInstance.Bodies?.Count() ?? 0;

            if (currInstBodiesCount != backOfficeInstBodiesCount)
                return false;

            if (currInstBodiesCount == 0)
                return true;

            var isEqual = true;
            foreach (var originalBody in CurrentInstance.Bodies)
            {
                var newBody = BackOfficeInstance.Bodies.FirstOrDefault(x => x.RefBody == originalBody.RefBody);
                if (newBody == null)
                {
                    isEqual = false;
                    break;
                }
            }

            return isEqual;
        }
    }
}
