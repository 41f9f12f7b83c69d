/*
 * Copies DocumentName and Value from source to target, leaving the target's own generated Id in
 * place; a null source copies nothing and returns false.
 */
using System;
using CyveRo.Mobile.Core.Sal;
namespace CyveRo.Mobile.Core.Models
{
    public class SharedRightDocumentSyncService : SyncService<SharedRightDocument>
    {
        public override Boolean SyncBaseProperties(SharedRightDocument sourceInstance, SharedRightDocument targetInstance)
        {
            this.SourceInstance = sourceInstance;
            this.TargetInstance = targetInstance;
            if (this.SourceInstance != null)
            {
                // Going through these setters also clears the target's cached DocumentCode and
                // RightCode.
                this.TargetInstance.DocumentName = this.SourceInstance.DocumentName;
                this.TargetInstance.Value = this.SourceInstance.Value;
                return true;
            }
            return false;
        }
    }
}
