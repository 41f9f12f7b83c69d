/*
 * Copies Id and Value from a source Translation onto a target as they are, nulls included, after
 * storing both in SourceInstance and TargetInstance; a null source copies nothing and returns
 * false.
 */
using System;
using CyveRo.Mobile.Core.Sal;
namespace CyveRo.Mobile.Core.Models
{
    public class TranslationSyncService : SyncService<Translation>
    {
        public override Boolean SyncBaseProperties(Translation sourceInstance, Translation targetInstance)
        {
            this.SourceInstance = sourceInstance;
            this.TargetInstance = targetInstance;
            if (this.SourceInstance != null)
            {
                this.TargetInstance.Id = this.SourceInstance.Id;
                this.TargetInstance.Value = this.SourceInstance.Value;
                return true;
            }
            return false;
        }
    }
}
