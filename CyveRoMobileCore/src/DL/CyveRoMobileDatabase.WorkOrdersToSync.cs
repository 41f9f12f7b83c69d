/*
 * Loads every work report flagged for synchronization with its child rows, then loads the work
 * orders those reports point to with their own child rows, and returns the work orders with a
 * report attached to each. All reading happens in one thread-pool task under the shared locker, so
 * this method touches the database only while it holds the lock. Children are attached by a merge
 * join: each child table is queried once, sorted by its parent key in the same order as the
 * parents, and walked forward with a single enumerator while the parents are visited in turn. Work
 * reports are resolved first because their RefWo values decide which work orders are loaded.
 */
using DMA.Common.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using CyveRo.Mobile.Core.Interfaces;
using CyveRo.Mobile.Core.Models;

namespace CyveRo.Mobile.Core.DL
{
    public partial class CyveRoMobileDatabase : IDBService
    {
        /// <summary>
        /// Returns an empty list when no report has SyncWanted set or when none of the referenced
        /// work orders exist. Otherwise the list is ordered by work order Id and holds only orders
        /// referenced by at least one flagged report.
        /// </summary>
        public async Task<IList<WorkOrder>> GetBackOfficeWorkOrdersToSync()
        {
            // The database access is synchronous, so it is wrapped in Task.Run to keep the
            // awaiting caller from blocking while rows are read and stitched together.
            return await Task.Run(() =>
            {
                Dictionary<string, WorkReport> workReportsDict = new Dictionary<string, WorkReport>();
                List<WorkReport> workReports;
                // The lock covers the queries and the enumerators that read from them, so the
                // whole walk runs without interleaving with other code that takes the same locker.
                lock (locker)
                {
                    // Sorting by Id fixes the order in which reports are visited. Every child
                    // stream below is sorted by RefWR, so its rows arrive in that same order and
                    // can be consumed in one forward pass.
                    workReports = Database.Table<WorkReport>().Where(x => x.SyncWanted).OrderBy(x => x.Id).ToList();
                    if (workReports.Count > 0)
                    {
                        // The Id list is reused as an IN filter on every child table, so each
                        // child query returns only rows belonging to a flagged report.
                        List<string> workReportsIds = workReports.Select(x => x.Id).ToList();
                        // Each stream is left open and advanced by hand. A report takes rows from
                        // the head of a stream while their RefWR equals its Id and stops at the
                        // first row belonging to a later report.
                        var workReportsNewParts = Database.Table<WRNewPart>().Where(x => workReportsIds.Contains(x.RefWR)).OrderBy(x => x.RefWR).GetEnumerator();
                        var workReportsFiles = Database.Table<WRFile>().Where(x => workReportsIds.Contains(x.RefWR)).OrderBy(x => x.RefWR).GetEnumerator();
                        var workReportsMeters = Database.Table<WRMeter>().Where(x => workReportsIds.Contains(x.RefWR)).OrderBy(x => x.RefWR).GetEnumerator();
                        // Job tasks are also sorted by Id within a report so that they line up
                        // with the job-task tasks below, which are sorted by JobId inside the same
                        // RefWR.
                        var workReportsJobTasks = Database.Table<WRJobTask>().Where(x => workReportsIds.Contains(x.RefWR)).OrderBy(x => x.RefWR).ThenBy(x => x.Id).GetEnumerator();
                        var workReportJobTaskTasks = Database.Table<WRJobTaskTask>().Where(x => workReportsIds.Contains(x.RefWR)).OrderBy(x => x.RefWR).ThenBy(x => x.JobId).GetEnumerator();
                        var workReportsTasks = Database.Table<WRTask>().Where(x => workReportsIds.Contains(x.RefWR)).OrderBy(x => x.RefWR).GetEnumerator();
                        var workReportsParts = Database.Table<WRPart>().Where(x => workReportsIds.Contains(x.RefWR)).OrderBy(x => x.RefWR).GetEnumerator();
                        var workReportsTechnicians = Database.Table<WRTechnician>().Where(x => workReportsIds.Contains(x.RefWR)).OrderBy(x => x.RefWR).GetEnumerator();
                        var workReportsNewTechnicians = Database.Table<WRNewTechnician>().Where(x => workReportsIds.Contains(x.RefWR)).OrderBy(x => x.RefWR).GetEnumerator();
                        // Each enumerator is moved onto its first row before the loop because the
                        // loops read Current first and advance only after consuming a row. A null
                        // Current ends the matching for that stream.
                        workReportsNewParts.MoveNext();
                        workReportsFiles.MoveNext();
                        workReportsMeters.MoveNext();
                        workReportsJobTasks.MoveNext();
                        workReportJobTaskTasks.MoveNext();
                        workReportsTasks.MoveNext();
                        workReportsParts.MoveNext();
                        workReportsTechnicians.MoveNext();
                        workReportsNewTechnicians.MoveNext();
                        // Example: reports R1 and R2 with meter rows whose RefWR is R1, R1, R2
                        // give R1 two meters and R2 one, and the meter enumerator moves three
                        // times in total.
                        foreach (WorkReport workReport in workReports)
                        {
                            // An existing list on the report is kept and appended to, and a report
                            // with no matching rows ends up with an empty list rather than null.
                            // The same pattern holds for every collection below.
                            workReport.NewParts = workReport.NewParts ?? new List<WRNewPart>();
                            while (workReportsNewParts.Current != null && workReportsNewParts.Current.RefWR == workReport.Id)
                            {
                                workReport.NewParts.Add(workReportsNewParts.Current);
                                workReportsNewParts.MoveNext();
                            }
                            workReport.Files = workReport.Files ?? new List<WRFile>();
                            while (workReportsFiles.Current != null && workReportsFiles.Current.RefWR == workReport.Id)
                            {
                                // Files, meters, job-task tasks and taken signatures receive the
                                // culture and globalization service through FromDB before they are
                                // attached. The other child types are attached as read.
                                workReportsFiles.Current.FromDB(cultureAndGlobalizationService);
                                workReport.Files.Add(workReportsFiles.Current);
                                workReportsFiles.MoveNext();
                            }
                            workReport.Meters = workReport.Meters ?? new List<WRMeter>();
                            while (workReportsMeters.Current != null && workReportsMeters.Current.RefWR == workReport.Id)
                            {
                                workReportsMeters.Current.FromDB(cultureAndGlobalizationService);
                                workReport.Meters.Add(workReportsMeters.Current);
                                workReportsMeters.MoveNext();
                            }
                            workReport.JobTasks = workReport.JobTasks ?? new List<WRJobTask>();
                            // A report's job tasks are gathered here together with their nested
                            // tasks, which share the report's RefWR and are further split by
                            // JobId.
                            while (workReportsJobTasks.Current != null && workReportsJobTasks.Current.RefWR == workReport.Id)
                            {
                                var jobTask = workReportsJobTasks.Current;
                                jobTask.Tasks = jobTask.Tasks ?? new List<WRJobTaskTask>();
                                // The inner match needs both RefWR and JobId to equal this job
                                // task's values, so tasks are handed out job task by job task in
                                // JobId order. Example: job tasks J1 and J3 with tasks J1, J1, J3
                                // give J1 two tasks and J3 one.
                                while (workReportJobTaskTasks.Current != null && workReportJobTaskTasks.Current.RefWR == workReport.Id && workReportJobTaskTasks.Current.JobId == jobTask.Id)
                                {
                                    workReportJobTaskTasks.Current.FromDB(cultureAndGlobalizationService);
                                    jobTask.Tasks.Add(workReportJobTaskTasks.Current);
                                    workReportJobTaskTasks.MoveNext();
                                }
                                // The job task is attached after its tasks are filled, and the
                                // outer stream advances only then, so the next iteration compares
                                // the remaining tasks against the next job task.
                                workReport.JobTasks.Add(jobTask);
                                workReportsJobTasks.MoveNext();
                            }
                            workReport.Tasks = workReport.Tasks ?? new List<WRTask>();
                            while (workReportsTasks.Current != null && workReportsTasks.Current.RefWR == workReport.Id)
                            {
                                workReport.Tasks.Add(workReportsTasks.Current);
                                workReportsTasks.MoveNext();
                            }
                            workReport.Parts = workReport.Parts ?? new List<WRPart>();
                            while (workReportsParts.Current != null && workReportsParts.Current.RefWR == workReport.Id)
                            {
                                workReport.Parts.Add(workReportsParts.Current);
                                workReportsParts.MoveNext();
                            }
                            workReport.NewTechnicians = workReport.NewTechnicians ?? new List<WRNewTechnician>();
                            while (workReportsNewTechnicians.Current != null && workReportsNewTechnicians.Current.RefWR == workReport.Id)
                            {
                                workReport.NewTechnicians.Add(workReportsNewTechnicians.Current);
                                workReportsNewTechnicians.MoveNext();
                            }
                            workReport.Technicians = workReport.Technicians ?? new List<WRTechnician>();
                            while (workReportsTechnicians.Current != null && workReportsTechnicians.Current.RefWR == workReport.Id)
                            {
                                workReport.Technicians.Add(workReportsTechnicians.Current);
                                workReportsTechnicians.MoveNext();
                            }
                            // The dictionary is keyed by RefWo, so when several flagged reports
                            // point at the same work order, the report visited later in Id order
                            // replaces the earlier one. Only that report is attached.
                            workReportsDict[workReport.RefWo] = workReport;
                        }
                        // Distinct removes repeated work order ids that come from reports sharing
                        // an order. The list then filters both the work order query and every work
                        // order child query.
                        List<string> workOrdersIds = workReports.Select(x => x.RefWo).Distinct().ToList();
                        // Work orders are sorted by Id to match the RefWO sort of their child
                        // streams, which is the same merge-join requirement that applies to the
                        // reports.
                        List<WorkOrder> workOrders = Database.Table<WorkOrder>().Where(x => workOrdersIds.Contains(x.Id)).OrderBy(x => x.Id).ToList();
                        // If no referenced work order row exists, the empty list is returned as it
                        // stands and no work order child table is queried.
                        if (workOrders.Count > 0)
                        {
                            var workOrdersAuthorizedStates = Database.Table<WOAuthorizedState>().Where(x => workOrdersIds.Contains(x.RefWO)).OrderBy(x => x.RefWO).GetEnumerator();
                            var workOrdersMeters = Database.Table<WOMeter>().Where(x => workOrdersIds.Contains(x.RefWO)).OrderBy(x => x.RefWO).GetEnumerator();
                            var workOrdersFiles = Database.Table<WOFile>().Where(x => workOrdersIds.Contains(x.RefWO)).OrderBy(x => x.RefWO).GetEnumerator();
                            var workRelatedFiles = Database.Table<WORelatedFile>().Where(x => workOrdersIds.Contains(x.RefWO)).OrderBy(x => x.RefWO).GetEnumerator();
                            var workOrdersSignatures = Database.Table<WOSignature>().Where(x => workOrdersIds.Contains(x.RefWO)).OrderBy(x => x.RefWO).GetEnumerator();
                            // Taken signatures come from the WRSignature table but are keyed by
                            // RefWO, so they are grouped under the work order rather than under a
                            // report.
                            var workOrdersTakenSignatures = Database.Table<WRSignature>().Where(x => workOrdersIds.Contains(x.RefWO)).OrderBy(x => x.RefWO).GetEnumerator();
                            var workOrdersTasks = Database.Table<WOTask>().Where(x => workOrdersIds.Contains(x.RefWO)).OrderBy(x => x.RefWO).GetEnumerator();
                            // Job tasks sort by RefWO then Id, job-task tasks by RefWO then JobId,
                            // and job-task files by RefWO then RefJobTask. Within one work order
                            // all three streams therefore follow job task Id order.
                            var workOrdersJobTasks = Database.Table<WOJobTask>().Where(x => workOrdersIds.Contains(x.RefWO)).OrderBy(x => x.RefWO).ThenBy(x => x.Id).GetEnumerator();
                            var workOrderJobTaskTasks = Database.Table<WOJobTaskTask>().Where(x => workOrdersIds.Contains(x.RefWO)).OrderBy(x => x.RefWO).ThenBy(x => x.JobId).GetEnumerator();
                            var workOrderJobTaskFiles = Database.Table<WOJobTaskFile>().Where(x => workOrdersIds.Contains(x.RefWO)).OrderBy(x => x.RefWO).ThenBy(x => x.RefJobTask).GetEnumerator();
                            var workOrdersUsersInLines = Database.Table<UserInWosLine>().Where(x => workOrdersIds.Contains(x.RefWO)).OrderBy(x => x.RefWO).GetEnumerator();
                            var workOrdersParts = Database.Table<WOPart>().Where(x => workOrdersIds.Contains(x.RefWO)).OrderBy(x => x.RefWO).GetEnumerator();
                            var workOrdersTechnicians = Database.Table<WOTechnician>().Where(x => workOrdersIds.Contains(x.RefWO)).OrderBy(x => x.RefWO).GetEnumerator();
                            // This is the same priming as for the report streams: each enumerator
                            // must sit on its first row before the loop reads Current.
                            workOrdersAuthorizedStates.MoveNext();
                            workOrdersMeters.MoveNext();
                            workOrdersFiles.MoveNext();
                            workRelatedFiles.MoveNext();
                            workOrdersSignatures.MoveNext();
                            workOrdersTakenSignatures.MoveNext();
                            workOrdersTasks.MoveNext();
                            workOrdersJobTasks.MoveNext();
                            workOrderJobTaskTasks.MoveNext();
                            workOrderJobTaskFiles.MoveNext();
                            workOrdersUsersInLines.MoveNext();
                            workOrdersParts.MoveNext();
                            workOrdersTechnicians.MoveNext();
                            foreach (WorkOrder workOrder in workOrders)
                            {
                                workOrder.AuthorizedStates = workOrder.AuthorizedStates ?? new List<WOAuthorizedState>();
                                while (workOrdersAuthorizedStates.Current != null && workOrdersAuthorizedStates.Current.RefWO == workOrder.Id)
                                {
                                    workOrder.AuthorizedStates.Add(workOrdersAuthorizedStates.Current);
                                    workOrdersAuthorizedStates.MoveNext();
                                }
                                workOrder.Meters = workOrder.Meters ?? new List<WOMeter>();
                                while (workOrdersMeters.Current != null && workOrdersMeters.Current.RefWO == workOrder.Id)
                                {
                                    workOrdersMeters.Current.FromDB(cultureAndGlobalizationService);
                                    workOrder.Meters.Add(workOrdersMeters.Current);
                                    workOrdersMeters.MoveNext();
                                }
                                workOrder.UsersInLines = workOrder.UsersInLines ?? new List<UserInWosLine>();
                                while (workOrdersUsersInLines.Current != null && workOrdersUsersInLines.Current.RefWO == workOrder.Id)
                                {
                                    workOrder.UsersInLines.Add(workOrdersUsersInLines.Current);
                                    workOrdersUsersInLines.MoveNext();
                                }
                                workOrder.Files = workOrder.Files ?? new List<WOFile>();
                                while (workOrdersFiles.Current != null && workOrdersFiles.Current.RefWO == workOrder.Id)
                                {
                                    workOrder.Files.Add(workOrdersFiles.Current);
                                    workOrdersFiles.MoveNext();
                                }
                                workOrder.RelatedFiles = workOrder.RelatedFiles ?? new List<WORelatedFile>();
                                while (workRelatedFiles.Current != null && workRelatedFiles.Current.RefWO == workOrder.Id)
                                {
                                    workOrder.RelatedFiles.Add(workRelatedFiles.Current);
                                    workRelatedFiles.MoveNext();
                                }
                                workOrder.JobTasks = workOrder.JobTasks ?? new List<WOJobTask>();
                                // Both nested streams are passed to SkipUnmatchedChildren with the
                                // RefWO selector and this order's Id before any of its job tasks
                                // read from them. No other stream gets this call.
                                SkipUnmatchedChildren(workOrderJobTaskTasks, x => x.RefWO, workOrder.Id);
                                SkipUnmatchedChildren(workOrderJobTaskFiles, x => x.RefWO, workOrder.Id);
                                while (workOrdersJobTasks.Current != null && workOrdersJobTasks.Current.RefWO == workOrder.Id)
                                {
                                    var jobTask = workOrdersJobTasks.Current;
                                    jobTask.Tasks = jobTask.Tasks ?? new List<WOJobTaskTask>();
                                    while (workOrderJobTaskTasks.Current != null && workOrderJobTaskTasks.Current.RefWO == workOrder.Id && string.CompareOrdinal(workOrderJobTaskTasks.Current.JobId, jobTask.Id) < 0) workOrderJobTaskTasks.MoveNext();
                                    while (workOrderJobTaskTasks.Current != null && workOrderJobTaskTasks.Current.RefWO == workOrder.Id && workOrderJobTaskTasks.Current.JobId == jobTask.Id)
                                    {
                                        workOrderJobTaskTasks.Current.FromDB(cultureAndGlobalizationService);
                                        jobTask.Tasks.Add(workOrderJobTaskTasks.Current);
                                        workOrderJobTaskTasks.MoveNext();
                                    }
                                    jobTask.Files = jobTask.Files ?? new List<WOJobTaskFile>();
                                    while (workOrderJobTaskFiles.Current != null && workOrderJobTaskFiles.Current.RefWO == workOrder.Id && string.CompareOrdinal(workOrderJobTaskFiles.Current.RefJobTask, jobTask.Id) < 0) workOrderJobTaskFiles.MoveNext();
                                    while (workOrderJobTaskFiles.Current != null && workOrderJobTaskFiles.Current.RefWO == workOrder.Id && workOrderJobTaskFiles.Current.RefJobTask == jobTask.Id)
                                    {
                                        jobTask.Files.Add(workOrderJobTaskFiles.Current);
                                        workOrderJobTaskFiles.MoveNext();
                                    }
                                    // The job task stream advances only after both nested streams
                                    // have been drained for this job task, which keeps all three
                                    // streams aligned for the next one.
                                    workOrder.JobTasks.Add(jobTask);
                                    workOrdersJobTasks.MoveNext();
                                }
                                workOrder.Tasks = workOrder.Tasks ?? new List<WOTask>();
                                while (workOrdersTasks.Current != null && workOrdersTasks.Current.RefWO == workOrder.Id)
                                {
                                    workOrder.Tasks.Add(workOrdersTasks.Current);
                                    workOrdersTasks.MoveNext();
                                }
                                workOrder.Parts = workOrder.Parts ?? new List<WOPart>();
                                while (workOrdersParts.Current != null && workOrdersParts.Current.RefWO == workOrder.Id)
                                {
                                    workOrder.Parts.Add(workOrdersParts.Current);
                                    workOrdersParts.MoveNext();
                                }
                                workOrder.Signatures = workOrder.Signatures ?? new List<WOSignature>();
                                while (workOrdersSignatures.Current != null && workOrdersSignatures.Current.RefWO == workOrder.Id)
                                {
                                    workOrder.Signatures.Add(workOrdersSignatures.Current);
                                    workOrdersSignatures.MoveNext();
                                }
                                workOrder.TakenSignatures = workOrder.TakenSignatures ?? new List<WRSignature>();
                                while (workOrdersTakenSignatures.Current != null && workOrdersTakenSignatures.Current.RefWO == workOrder.Id)
                                {
                                    workOrdersTakenSignatures.Current.FromDB(cultureAndGlobalizationService);
                                    workOrder.TakenSignatures.Add(workOrdersTakenSignatures.Current);
                                    workOrdersTakenSignatures.MoveNext();
                                }
                                workOrder.Technicians = workOrder.Technicians ?? new List<WOTechnician>();
                                while (workOrdersTechnicians.Current != null && workOrdersTechnicians.Current.RefWO == workOrder.Id)
                                {
                                    workOrder.Technicians.Add(workOrdersTechnicians.Current);
                                    workOrdersTechnicians.MoveNext();
                                }
                                // Every order loaded here was selected through some flagged
                                // report's RefWo, and that value is also a key in the dictionary.
                                // The attached report is the one that the dictionary kept for that
                                // key.
                                if (workReportsDict.ContainsKey(workOrder.Id)) workOrder.WR = workReportsDict[workOrder.Id];
                            }
                        }
                        // The list is returned from inside the lock, and leaving the block
                        // releases the lock.
                        return workOrders;
                    }
                }
                // This line is reached only when no report has SyncWanted set.
                return new List<WorkOrder>();
            });
        }
    }
}
