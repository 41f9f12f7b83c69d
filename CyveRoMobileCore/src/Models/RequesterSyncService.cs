/*
 * Copies Id, FirstName, LastName and Phone from a source Requester onto a target after storing
 * both in the inherited SourceInstance and TargetInstance; a null source copies nothing and
 * returns false.
 */
using System;
using CyveRo.Mobile.Core.Sal;
using CyveRo.Mobile.Core.Helpers;
namespace CyveRo.Mobile.Core.Models
{
    public class RequesterSyncService : SyncService<Requester>
    {
        public override Boolean SyncBaseProperties(Requester sourceInstance, Requester targetInstance)
        {
            this.SourceInstance = sourceInstance;
            this.TargetInstance = targetInstance;

            if (this.SourceInstance != null)
            {
                // Null source values become empty strings, so after a sync the target holds no
                // null in these four fields.
                this.TargetInstance.Id = this.SourceInstance.Id?? String.Empty;
                this.TargetInstance.FirstName = this.SourceInstance.FirstName?? String.Empty;
                this.TargetInstance.LastName = this.SourceInstance.LastName?? String.Empty;
                this.TargetInstance.Phone = this.SourceInstance.Phone?? String.Empty;
                return true;
            }
            return false;
        }
    }
}
