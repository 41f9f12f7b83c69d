/*
 * Copies Id, Label, Order, Value and TaskType from a source TaskResponse to a target after
 * recording both in the inherited SourceInstance and TargetInstance; a null source copies nothing
 * and returns false.
 */
using System;
using CyveRo.Mobile.Core.Sal;
namespace CyveRo.Mobile.Core.Models
{
    public class TaskResponseSyncService : SyncService<TaskResponse>
    {
        public override Boolean SyncBaseProperties(TaskResponse sourceInstance, TaskResponse targetInstance)
        {
            this.SourceInstance = sourceInstance;
            this.TargetInstance = targetInstance;
            if (this.SourceInstance != null)
            {
                // Null Id and Label become empty strings on the target.
                this.TargetInstance.Id = this.SourceInstance.Id ?? String.Empty;
                this.TargetInstance.Label = this.SourceInstance.Label ?? String.Empty;
                this.TargetInstance.Order = this.SourceInstance.Order;
                this.TargetInstance.Value = this.SourceInstance.Value;
                this.TargetInstance.TaskType = this.SourceInstance.TaskType;

                return true;
            }
            return false;
        }
    }
}
