/*
 * Decides whether a local asset state matches its back-office copy: both must be non-null, Id and
 * Name must agree through StringAreBackOfficeEqual, Servicing must be equal, and the bodies must
 * match by BodyId. IsEqual first stores its arguments in the inherited CurrentInstance and
 * BackOfficeInstance properties, because the private checks read those properties rather than
 * parameters.
 */
using System.Linq;
using CyveRo.Mobile.Core.Models;
using CyveRo.Mobile.Core.Helpers;

namespace CyveRo.Mobile.Core.Sal.PaginatedSync.AssetStates
{
    public class AssetStateComparisonService  : BackOfficeComparisonService<BackOfficeAssetState>
    {
        public override bool IsEqual(BackOfficeAssetState currentInstance, BackOfficeAssetState backOfficeInstance)
        {
            CurrentInstance = currentInstance;
            BackOfficeInstance = backOfficeInstance;
            
            // A null on either side returns false, so two null states count as unequal.
            if(BackOfficeInstance != null && CurrentInstance != null)
            {
                return BaseIsBackOfficeEqual() && BodiesAreBackOfficeEqual();
            }
            return false;
        }

        #region IsBackOffice -> Private

        private bool BaseIsBackOfficeEqual()
        {
            return CurrentInstance.Id.StringAreBackOfficeEqual(BackOfficeInstance.Id) && 
                   CurrentInstance.Name.StringAreBackOfficeEqual(BackOfficeInstance.Name) &&
                   CurrentInstance.Servicing == BackOfficeInstance.Servicing;
        }

        private bool BodiesAreBackOfficeEqual()
        {
            var bodyCount = CurrentInstance.Bodies?.Count() ?? 0;
            var newCount = BackOfficeInstance.Bodies?.Count() ?? 0;

            // Different counts give false and two empty sets give true; for example 0 and 0 is
            // true, 0 and 2 is false, and 3 and 3 falls through to the BodyId loop. Only BodyId is
            // compared, not any other body field.
            if(bodyCount != newCount || bodyCount == 0)
                return bodyCount == 0 && newCount == 0;

            foreach(var originalBody in CurrentInstance.Bodies)
            {
                var foundBody = BackOfficeInstance.Bodies.FirstOrDefault(x => x.BodyId == originalBody.BodyId);
                if(foundBody == null)
                    return false;
            }
            return true;
        }
        #endregion
    }
}
