using System;
using System.Collections.Generic;
using System.Linq;
using CyveRo.Mobile.Core.Models;

namespace CyveRo.Mobile.Core.Sal
{
    public class WorkReportFromWorkOrderService : IWorkReportFromWorkOrderService
    {
        private readonly IWorkOrderToWorkReportSyncService workOrderToWorkReportSyncService;

        public WorkReportFromWorkOrderService(IWorkOrderToWorkReportSyncService workOrderToWorkReportSyncService)
        {
            this.workOrderToWorkReportSyncService = workOrderToWorkReportSyncService;
        }

        /// <summary>
        /// A new report with its own Id, filled from the order as the work-order sync fills an
        /// existing one: header fields, tasks, job tasks and meters. Parts and technicians start
        /// empty, since the report only holds what the technician changes; the dates stay unset
        /// until the report is sent.
        /// </summary>
        public WorkReport CreateWorkReport(WorkOrder workOrder)
        {
            var report = new WorkReport
            {
                Id = Guid.NewGuid().ToString(),
                JobTasks = new List<WRJobTask>(),
                Meters = new List<WRMeter>(),
                NewParts = new List<WRNewPart>(),
                NewTechnicians = new List<WRNewTechnician>(),
                Parts = new List<WRPart>(),
                Tasks = new List<WRTask>(),
                Technicians = new List<WRTechnician>()
            };

            workOrderToWorkReportSyncService.SyncBaseProperties(workOrder, report);
            workOrderToWorkReportSyncService.TasksSync(workOrder, report, null);
            // Jobs read from the database hold their task lines in Tasks only; the sync reads them
            // as the back office sends them, in JobTasks.
            foreach (var job in workOrder.JobTasks ?? new List<WOJobTask>())
                job.JobTasks = job.JobTasks ?? job.Tasks?.ToList<DMA.Common.Models.WorkOrderJobTask>();
            workOrderToWorkReportSyncService.JobTasksSync(workOrder, report, null, new List<WRJobTaskTask>());
            workOrderToWorkReportSyncService.MetersSync(workOrder, report, null);

            return report;
        }
    }
}
