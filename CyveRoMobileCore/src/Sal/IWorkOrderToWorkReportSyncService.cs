/*
 * Syncs a WorkOrder into a WorkReport in separate steps for job tasks, meters and tasks; each step
 * takes toDel lists of report entries.
 */
using CyveRo.Mobile.Core.Interfaces;
using CyveRo.Mobile.Core.Models;
using System.Collections.Generic;

namespace CyveRo.Mobile.Core.Sal
{
    public interface IWorkOrderToWorkReportSyncService : ISyncService<WorkOrder, WorkReport>
    {
        /// <summary>
        /// This step takes two lists: one for job tasks and one for their nested tasks.
        /// </summary>
        bool JobTasksSync(WorkOrder sourceInstance, WorkReport targetInstance, List<WRJobTask> toDel, List<WRJobTaskTask> taskToDel);
        bool MetersSync(WorkOrder sourceInstance, WorkReport targetInstance, List<WRMeter> toDel);
        bool TasksSync(WorkOrder sourceInstance, WorkReport targetInstance, List<WRTask> toDel);
    }
}
