/*
 * Checks whether a local TaskResponse matches the back-office one on Id, Label, Value, TaskType
 * and Order, the five fields TaskResponseSyncService copies; both inputs are first stored in the
 * inherited CurrentInstance and BackOfficeInstance.
 */
using System;
using CyveRo.Mobile.Core.Helpers;
using CyveRo.Mobile.Core.Sal;
namespace CyveRo.Mobile.Core.Models
{
    public class TaskResponseComparisonService : BackOfficeComparisonService<TaskResponse>
    {
        public override Boolean IsEqual(TaskResponse currentInstance, TaskResponse backOfficeInstance)
        {
            this.CurrentInstance = currentInstance;
            this.BackOfficeInstance = backOfficeInstance;
            if (this.BackOfficeInstance != null && this.CurrentInstance != null)
            {
                // Id and Label use StringHelper.StringAreBackOfficeEqual and the remaining three
                // use ==; a null on either side skips this and returns false.
                return (StringHelper.StringAreBackOfficeEqual(this.CurrentInstance.Id, this.BackOfficeInstance.Id)) && (StringHelper.StringAreBackOfficeEqual(this.CurrentInstance.Label, this.BackOfficeInstance.Label)) && (this.CurrentInstance.Value == this.BackOfficeInstance.Value) && (this.CurrentInstance.TaskType == this.BackOfficeInstance.TaskType) && (this.CurrentInstance.Order == this.BackOfficeInstance.Order);
            }
            return false;
        }
    }
}
