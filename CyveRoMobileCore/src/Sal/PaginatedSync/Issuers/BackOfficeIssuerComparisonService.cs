/*
 * Decides whether a locally stored issuer matches its back-office copy. IsEqual stores both
 * instances in the inherited CurrentInstance and BackOfficeInstance properties, and the two
 * private checks read them from there, so they depend on IsEqual assigning first. Two issuers
 * match when Id, FirstName and LastName agree under StringAreBackOfficeEqual and their bodies line
 * up by RefBody.
 */
using System.Linq;
using CyveRo.Mobile.Core.Helpers;
using CyveRo.Mobile.Core.Models;

namespace CyveRo.Mobile.Core.Sal.PaginatedSync.Issuers
{
    public class BackOfficeIssuerComparisonService : BackOfficeComparisonService<BackOfficeIssuer>
    {
        public override bool IsEqual(BackOfficeIssuer currentInstance, BackOfficeIssuer backOfficeInstance)
        {
            CurrentInstance = currentInstance;
            BackOfficeInstance = backOfficeInstance;
            // If either side is null, or both are, the result is false.
            if (BackOfficeInstance != null && CurrentInstance != null)
            {
                return (BaseIsBackOfficeEqual() && BodiesAreBackOfficeEqual());
            }
            return false;
        }

        private bool BaseIsBackOfficeEqual()
        {
            return CurrentInstance.Id.StringAreBackOfficeEqual(BackOfficeInstance.Id) &&
                   CurrentInstance.FirstName.StringAreBackOfficeEqual(BackOfficeInstance.FirstName) &&
                   CurrentInstance.LastName.StringAreBackOfficeEqual(BackOfficeInstance.LastName);
        }

        private bool BodiesAreBackOfficeEqual()
        {
            var currentCount = CurrentInstance.Bodies?.Count() ?? 0;
            var backOfficeCount = BackOfficeInstance.Bodies?.Count() ?? 0;
            bool bodiesCountAreEqual = currentCount == backOfficeCount;
            if (!bodiesCountAreEqual)
                return false;
            if (currentCount == 0)
                return true;
            foreach (var originalBody in CurrentInstance.Bodies)
            {
                // Each current body must find a back-office body with the same RefBody. With equal
                // counts, current refs A,B against back-office refs A,C fail on B.
                var newBody = BackOfficeInstance.Bodies.FirstOrDefault(x => x.RefBody == originalBody.RefBody);
                if (newBody == null)
                    return false;
            }
            return true;
        }
    }
}
