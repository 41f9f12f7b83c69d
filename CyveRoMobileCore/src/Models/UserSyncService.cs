/*
 * Copies Id, FirstName, LastName, RefRequester, IsSupervisor and OnlyItsWorkOrder from a source
 * User onto a target after storing both in SourceInstance and TargetInstance; a null source copies
 * nothing and returns false.
 */
using System;
using CyveRo.Mobile.Core.Sal;
namespace CyveRo.Mobile.Core.Models
{
    public class UserSyncService : SyncService<User>
    {
        public override Boolean SyncBaseProperties(User sourceInstance, User targetInstance)
        {
            this.SourceInstance = sourceInstance;
            this.TargetInstance = targetInstance;
            if (this.SourceInstance != null)
            {
                // Strings are copied as they are, so nulls stay null here, unlike in
                // RequesterSyncService.
                this.TargetInstance.Id = this.SourceInstance.Id;
                this.TargetInstance.FirstName = this.SourceInstance.FirstName;
                this.TargetInstance.LastName = this.SourceInstance.LastName;
                this.TargetInstance.RefRequester = this.SourceInstance.RefRequester;
                this.TargetInstance.IsSupervisor = this.SourceInstance.IsSupervisor;
                this.TargetInstance.OnlyItsWorkOrder = this.SourceInstance.OnlyItsWorkOrder;
                return true;
            }
            return false;
        }
    }
}
