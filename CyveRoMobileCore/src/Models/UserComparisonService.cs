/*
 * Checks whether a local User matches the back-office one on Id, FirstName, LastName,
 * RefRequester, IsSupervisor and OnlyItsWorkOrder, the six fields UserSyncService copies. Both
 * inputs are first stored in the inherited CurrentInstance and BackOfficeInstance.
 */
using System;
using CyveRo.Mobile.Core.Helpers;
using CyveRo.Mobile.Core.Sal;
namespace CyveRo.Mobile.Core.Models
{
    public class UserComparisonService : BackOfficeComparisonService<User>
    {
        public override Boolean IsEqual(User currentInstance, User backOfficeInstance)
        {
            this.CurrentInstance = currentInstance;
            this.BackOfficeInstance = backOfficeInstance;
            // A null on either side gives false; string fields use
            // StringHelper.StringAreBackOfficeEqual, the two flags use ==, and the chain stops at
            // the first mismatch.
            if (this.BackOfficeInstance != null && this.CurrentInstance != null)
            {
                return StringHelper.StringAreBackOfficeEqual(this.CurrentInstance.Id, this.BackOfficeInstance.Id)
                       && StringHelper.StringAreBackOfficeEqual(this.CurrentInstance.FirstName, this.BackOfficeInstance.FirstName)
                       && StringHelper.StringAreBackOfficeEqual(this.CurrentInstance.LastName, this.BackOfficeInstance.LastName)
                       && StringHelper.StringAreBackOfficeEqual(this.CurrentInstance.RefRequester, this.BackOfficeInstance.RefRequester)
                       && this.CurrentInstance.IsSupervisor == this.BackOfficeInstance.IsSupervisor
                       && this.CurrentInstance.OnlyItsWorkOrder == this.BackOfficeInstance.OnlyItsWorkOrder;
            }
            return false;
        }
    }
}
