/*
 * Decides whether a local recipient and its back-office copy match, so the sync can tell whether
 * anything changed. IsEqual stores both instances in the base class's CurrentInstance and
 * BackOfficeInstance properties, which the private helpers read. It then compares Id, FirstName
 * and LastName through StringHelper, and after that the set of body references. A null on either
 * side yields false.
 */
using CyveRo.Mobile.Core.Helpers;
using CyveRo.Mobile.Core.Models;
using System.Linq;

namespace CyveRo.Mobile.Core.Sal.PaginatedSync.Recipients
{
    public class BackOfficeRecipientComparisonService : BackOfficeComparisonService<BackOfficeRecipient>
    {
        public override bool IsEqual(BackOfficeRecipient currentInstance, BackOfficeRecipient backOfficeInstance)
        {
            // Both properties must be assigned before the helpers run, because they read these
            // properties rather than taking parameters.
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
                && StringHelper.StringAreBackOfficeEqual(CurrentInstance.FirstName, BackOfficeInstance.FirstName)
                && StringHelper.StringAreBackOfficeEqual(CurrentInstance.LastName, BackOfficeInstance.LastName);
        }

        private bool BodiesAreBackOfficeEqual()
        {
            var nbCurrent = CurrentInstance.Bodies?.Count() ?? 0;
            var nbBackOffice = BackOfficeInstance.Bodies?.Count() ?? 0;

            // Bodies match on count plus RefBody membership only, with a null list counted as
            // zero. For example, A,B against B,C gives equal counts of 2, but A is not found, so
            // the result is false.
            if (nbCurrent == nbBackOffice && (nbCurrent == 0 || nbCurrent > 0 && CurrentInstance.Bodies.All(originalBody =>
                    BackOfficeInstance.Bodies.FirstOrDefault(x => x.RefBody == originalBody.RefBody) != null)))
                return true;

            return false;
        }
    }
}
