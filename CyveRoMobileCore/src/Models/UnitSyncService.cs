/*
 * Copies Id, Code and Name from a source BackOfficeUnit onto a target after storing both in
 * SourceInstance and TargetInstance; a null source copies nothing and returns false.
 */
using System;
using CyveRo.Mobile.Core.Sal;
namespace CyveRo.Mobile.Core.Models
{
    public class UnitSyncService : SyncService<BackOfficeUnit>
    {
        public override Boolean SyncBaseProperties(BackOfficeUnit sourceInstance, BackOfficeUnit targetInstance)
        {
            this.SourceInstance = sourceInstance;
            this.TargetInstance = targetInstance;
            if (this.SourceInstance != null)
            {
                // Null source strings are written to the target as empty strings.
                this.TargetInstance.Id = this.SourceInstance.Id ?? string.Empty;
                this.TargetInstance.Code = this.SourceInstance.Code ?? string.Empty;
                this.TargetInstance.Name = this.SourceInstance.Name ?? string.Empty;
                return true;
            }
            return false;
        }
    }
}
