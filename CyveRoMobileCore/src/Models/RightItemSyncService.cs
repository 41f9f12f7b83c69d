/*
 * Copies Id, ReadOnly and Visible from a source RightItem onto a target, first recording both in
 * the inherited SourceInstance and TargetInstance; a null source leaves the target untouched and
 * returns false.
 */
using System;
using CyveRo.Mobile.Core.Sal;
namespace CyveRo.Mobile.Core.Models
{
    public class RightItemSyncService : SyncService<RightItem>
    {
        public override Boolean SyncBaseProperties(RightItem sourceInstance, RightItem targetInstance)
        {
            this.SourceInstance = sourceInstance;
            this.TargetInstance = targetInstance;
            if (this.SourceInstance != null)
            {
                this.TargetInstance.Id = this.SourceInstance.Id;
                this.TargetInstance.ReadOnly = this.SourceInstance.ReadOnly;
                this.TargetInstance.Visible = this.SourceInstance.Visible;
                return true;
            }
            return false;
        }
    }
}
