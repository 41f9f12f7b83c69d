/*
 * Reports whether a local Requester matches the back-office one on Id, FirstName, LastName and
 * Phone, the same four fields RequesterSyncService copies; both arguments are kept in the
 * inherited CurrentInstance and BackOfficeInstance first.
 */
using System;
using CyveRo.Mobile.Core.Helpers;
using CyveRo.Mobile.Core.Sal;
namespace CyveRo.Mobile.Core.Models
{
    public class RequesterComparisonService : BackOfficeComparisonService<Requester>
    {
        public override Boolean IsEqual(Requester currentInstance, Requester backOfficeInstance)
        {
            this.CurrentInstance = currentInstance;
            this.BackOfficeInstance = backOfficeInstance;

            // A null on either side gives false; otherwise each string pair is checked with
            // StringHelper.StringAreBackOfficeEqual and the chain stops at the first mismatch.
            if (this.BackOfficeInstance != null && this.CurrentInstance != null)
            {
                return StringHelper.StringAreBackOfficeEqual(this.CurrentInstance.Id, this.BackOfficeInstance.Id) &&
                    StringHelper.StringAreBackOfficeEqual(this.CurrentInstance.FirstName, this.BackOfficeInstance.FirstName) &&
                    StringHelper.StringAreBackOfficeEqual(this.CurrentInstance.LastName, this.BackOfficeInstance.LastName) &&
                    StringHelper.StringAreBackOfficeEqual(this.CurrentInstance.Phone, this.BackOfficeInstance.Phone);
            }
            return false;
        }
    }
}
