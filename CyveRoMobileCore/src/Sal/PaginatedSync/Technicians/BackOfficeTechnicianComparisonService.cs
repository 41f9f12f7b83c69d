/*
 * Tells whether a local technician and its back-office copy agree: Id, FirstName and LastName must
 * match under StringHelper.StringAreBackOfficeEqual, then the body lists must hold the same
 * RefBody values. IsEqual first stores both arguments in the inherited CurrentInstance and
 * BackOfficeInstance, the shared state that both private checks read.
 */
using System;
using System.Linq;
using CyveRo.Mobile.Core.Helpers;
using CyveRo.Mobile.Core.Models;

namespace CyveRo.Mobile.Core.Sal.PaginatedSync.Technicians
{
    public class BackOfficeTechnicianComparisonService : BackOfficeComparisonService<BackOfficeTechnician>
    {
        public override bool IsEqual(BackOfficeTechnician currentInstance, BackOfficeTechnician backOfficeInstance)
        {
            CurrentInstance = currentInstance;
            BackOfficeInstance = backOfficeInstance;

            // Null on either side gives false; base fields are checked first, so bodies are only
            // compared when Id and names match.
            if (BackOfficeInstance != null && CurrentInstance != null)
                return BaseIsBackOfficeEqual() && BodiesAreBackOfficeEqual();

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
            var currInstBodiesCount = CurrentInstance.Bodies?.Count() ?? 0;
            var backOfficeInstBodiesCount = BackOfficeInstance.Bodies?.Count() ?? 0;

            // Counts must match first, with null lists counting as zero; then each current RefBody
            // is looked up on the back-office side, so duplicates can pass, for example A, A
            // against A, B.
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
