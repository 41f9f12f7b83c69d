using System;
using System.Collections.Generic;
using System.Linq;
using CyveRo.Mobile.Core.Interfaces;
using CyveRo.Mobile.Core.Models;

namespace CyveRo.Mobile.Core.Sal
{
    public class WorkReportFromWorkOrderService : IWorkReportFromWorkOrderService
    {
        private readonly IWorkOrderToWorkReportSyncService workOrderToWorkReportSyncService;
        private readonly ISyncService<WOPart, WRPart> partSyncService;
        private readonly ISyncService<WOTechnician, WRTechnician> technicianSyncService;

        public WorkReportFromWorkOrderService(IWorkOrderToWorkReportSyncService workOrderToWorkReportSyncService, ISyncService<WOPart, WRPart> partSyncService, ISyncService<WOTechnician, WRTechnician> technicianSyncService)
        {
            this.workOrderToWorkReportSyncService = workOrderToWorkReportSyncService;
            this.partSyncService = partSyncService;
            this.technicianSyncService = technicianSyncService;
        }

        /// <summary>
        /// A new report with its own Id, filled from the order as the work-order sync fills an
        /// existing one: header fields, tasks, job tasks and meters; each planned part and
        /// technician gets its report line, with nothing used or spent yet. The dates stay unset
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
            foreach (var part in workOrder.Parts ?? new List<WOPart>())
            {
                var line = new WRPart();
                partSyncService.SyncBaseProperties(part, line);
                report.Parts.Add(line);
            }
            foreach (var technician in workOrder.Technicians ?? new List<WOTechnician>())
            {
                var line = new WRTechnician();
                technicianSyncService.SyncBaseProperties(technician, line);
                report.Technicians.Add(line);
            }

            return report;
        }
    }
}
