/*
 * Loads every work order together with all of its child rows on a background task, while holding
 * locker. Each table is read once, sorted by its parent reference. Each child cursor moves forward
 * in step with the work orders, which arrive in Id order, so this is a merge join rather than one
 * query per parent. The first pass fills the work orders' lists and attaches their work report.
 * The second pass walks those attached reports in ordinal Id order and fills their own lists from
 * the report cursors.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using CyveRo.Mobile.Core.Helpers;
using CyveRo.Mobile.Core.Interfaces;
using CyveRo.Mobile.Core.Models;
using MvvmCross;
using MvvmCross.Logging;
using SQLite;

namespace CyveRo.Mobile.Core.DL
{
    public partial class CyveRoMobileDatabase : IDBService
    {
        /// <summary>
        /// Returns one entry per work order row, ordered by Id. Each entry carries its child lists,
        /// and also WR when a report row references it. Every list property is left non-null, even
        /// when no row matches.
        /// </summary>
        public async Task<IList<WorkOrder>> GetBackOfficeWorkOrdersWithChilds()
        {
            // The whole load, including every database read and cursor walk, runs inside Task.Run.
            // The awaiting caller only resumes once the finished list is ready.
            return await Task.Run(() =>
            {
                // The lock is held from the first query to the return, so other code that locks
                // the same object waits until the load completes.
                lock (locker)
                {
                    var stopwatch = new Stopwatch(); stopwatch.Start();
                    // Ordering parents by Id is required, because every child cursor below is
                    // matched against wo.Id in ascending order. An unsorted parent sequence would
                    // leave matching rows behind already-passed cursors.
                    var workOrdersTable = Database.Table<WorkOrder>()
                        .OrderBy(x => x.Id);
                    IList<WorkOrder> result = new List<WorkOrder>();
                    // Each child table becomes a forward-only cursor ordered by its work order
                    // reference. Rows whose reference sorts before the work order being filled match
                    // no parent and are skipped; the cursor then takes the rows equal to that one.
                    var allowedStatesTable = Database.Table<WOAuthorizedState>().OrderBy(x => x.RefWO).GetEnumerator();
                    var woMetersTable = Database.Table<WOMeter>().OrderBy(x => x.RefWO).GetEnumerator();
                    var woFilesTable = Database.Table<WOFile>().OrderBy(x => x.RefWO).GetEnumerator();
                    var woRelatedFilesTable = Database.Table<WORelatedFile>().OrderBy(x => x.RefWO).GetEnumerator();
                    var woSignaturesTable = Database.Table<WOSignature>().OrderBy(x => x.RefWO).GetEnumerator();
                    var woTakenSignsTable = Database.Table<WRSignature>().OrderBy(x => x.RefWO).GetEnumerator();
                    var woTasksTable = Database.Table<WOTask>().OrderBy(x => x.RefWO).GetEnumerator();
                    // The secondary sort on Id lines job tasks up with the tasks and files
                    // cursors, which are sorted within each work order by JobId and RefJobTask
                    // respectively.
                    var woJobTasksTable = Database.Table<WOJobTask>().OrderBy(x => x.RefWO).ThenBy(x => x.Id).GetEnumerator();
                    var woJobTasksTasksTable = Database.Table<WOJobTaskTask>().OrderBy(x => x.RefWO).ThenBy(x => x.JobId).GetEnumerator();
                    var woJobTaskFilesTable = Database.Table<WOJobTaskFile>().OrderBy(x => x.RefWO).ThenBy(x => x.RefJobTask).GetEnumerator();
                    var usersInWOsTable = Database.Table<UserInWosLine>().OrderBy(x => x.RefWO).GetEnumerator();
                    var woPartsTable = Database.Table<WOPart>().OrderBy(x => x.RefWO).GetEnumerator();
                    // Work reports reference their work order through RefWo rather than RefWO, so
                    // this cursor uses that property both here and in the matching loop.
                    var woWorkReportsTable = Database.Table<WorkReport>().OrderBy(x => x.RefWo).GetEnumerator();
                    var woTechsTable = Database.Table<WOTechnician>().OrderBy(x => x.RefWO).GetEnumerator();


                    // These report-child cursors stay untouched during the work order pass. They
                    // are consumed only in the second loop, keyed by report Id through RefWR.
                    var wrNewPartsTable = Database.Table<WRNewPart>().OrderBy(x => x.RefWR).GetEnumerator();
                    var wrFilesTable = Database.Table<WRFile>().OrderBy(x => x.RefWR).GetEnumerator();
                    var wrMetersTable = Database.Table<WRMeter>().OrderBy(x => x.RefWR).GetEnumerator();
                    var wrJobTasks = Database.Table<WRJobTask>().OrderBy(x => x.RefWR).ThenBy(x => x.Id).GetEnumerator();
                    var wrjobTaskTasks = Database.Table<WRJobTaskTask>().OrderBy(x => x.RefWR).ThenBy(x => x.JobId).GetEnumerator();
                    var wrTasks = Database.Table<WRTask>().OrderBy(x => x.RefWR).GetEnumerator();
                    var wrParts = Database.Table<WRPart>().OrderBy(x => x.RefWR).GetEnumerator();
                    var wrNewTechs = Database.Table<WRNewTechnician>().OrderBy(x => x.RefWR).GetEnumerator();
                    var wrTechs = Database.Table<WRTechnician>().OrderBy(x => x.RefWR).GetEnumerator();


                    // Each cursor has to be positioned on its first row before the loops can read
                    // Current. The loops take a null Current to mean the cursor has no more rows.
                    allowedStatesTable.MoveNext();
                    woMetersTable.MoveNext();
                    woFilesTable.MoveNext();
                    woRelatedFilesTable.MoveNext();
                    woSignaturesTable.MoveNext();
                    woTakenSignsTable.MoveNext();
                    woTasksTable.MoveNext();
                    woJobTasksTable.MoveNext();
                    woJobTasksTasksTable.MoveNext();
                    woJobTaskFilesTable.MoveNext();
                    usersInWOsTable.MoveNext();
                    woPartsTable.MoveNext();
                    woWorkReportsTable.MoveNext();
                    woTechsTable.MoveNext();

                    wrNewPartsTable.MoveNext();
                    wrFilesTable.MoveNext();
                    wrMetersTable.MoveNext();
                    wrJobTasks.MoveNext();
                    wrjobTaskTasks.MoveNext();
                    wrTasks.MoveNext();
                    wrParts.MoveNext();
                    wrNewTechs.MoveNext();
                    wrTechs.MoveNext();

                    // Each work order is completed in turn: every child cursor is drained of the
                    // rows equal to wo.Id before the next work order is read.
                    foreach (var wo in workOrdersTable)
                    {
                        // An existing list is kept, and a new one is created only when the
                        // property is null. A work order with no matching rows therefore ends up
                        // with an empty list rather than null.
                        wo.AuthorizedStates = wo.AuthorizedStates ?? new List<WOAuthorizedState>();
                        // Rows whose reference is unset or below this work order have no parent here.
                        SkipUnmatchedChildren(allowedStatesTable, x => x.RefWO, wo.Id);
                        // The loop stops at the first row with a different reference or when the
                        // cursor is exhausted, leaving that row as Current for a later work order.
                        while (allowedStatesTable.Current != null && allowedStatesTable.Current.RefWO == wo.Id)
                        {
                            wo.AuthorizedStates.Add(allowedStatesTable.Current);
                            allowedStatesTable.MoveNext();
                        }
                        wo.Meters = wo.Meters ?? new List<WOMeter>();
                        SkipUnmatchedChildren(woMetersTable, x => x.RefWO, wo.Id);
                        while (woMetersTable.Current != null && woMetersTable.Current.RefWO == wo.Id)
                        {
                            // Meter rows go through FromDB with the culture service before being
                            // attached. Rows of other types in this pass are attached as read,
                            // unless they also call FromDB.
                            woMetersTable.Current.FromDB(cultureAndGlobalizationService);
                            wo.Meters.Add(woMetersTable.Current);
                            woMetersTable.MoveNext();
                        }
                        wo.UsersInLines = wo.UsersInLines ?? new List<UserInWosLine>();
                        SkipUnmatchedChildren(usersInWOsTable, x => x.RefWO, wo.Id);
                        while (usersInWOsTable.Current != null && usersInWOsTable.Current.RefWO == wo.Id)
                        {
                            wo.UsersInLines.Add(usersInWOsTable.Current);
                            usersInWOsTable.MoveNext();
                        }
                        wo.Files = wo.Files ?? new List<WOFile>();
                        SkipUnmatchedChildren(woFilesTable, x => x.RefWO, wo.Id);
                        while (woFilesTable.Current != null && woFilesTable.Current.RefWO == wo.Id)
                        {
                            wo.Files.Add(woFilesTable.Current);
                            woFilesTable.MoveNext();
                        }
                        wo.RelatedFiles = wo.RelatedFiles ?? new List<WORelatedFile>();
                        SkipUnmatchedChildren(woRelatedFilesTable, x => x.RefWO, wo.Id);
                        while (woRelatedFilesTable.Current != null && woRelatedFilesTable.Current.RefWO == wo.Id)
                        {
                            wo.RelatedFiles.Add(woRelatedFilesTable.Current);
                            woRelatedFilesTable.MoveNext();
                        }
                        wo.JobTasks = wo.JobTasks ?? new List<WOJobTask>();
                        // All three job task cursors are brought up to this work order before the
                        // nested loop, because the inner loops only ever compare within the same
                        // RefWO.
                        SkipUnmatchedChildren(woJobTasksTable, x => x.RefWO, wo.Id);
                        SkipUnmatchedChildren(woJobTasksTasksTable, x => x.RefWO, wo.Id);
                        SkipUnmatchedChildren(woJobTaskFilesTable, x => x.RefWO, wo.Id);
                        while (woJobTasksTable.Current != null && woJobTasksTable.Current.RefWO == wo.Id)
                        {
                            var jobTask = woJobTasksTable.Current;
                            jobTask.Tasks = jobTask.Tasks ?? new List<WOJobTaskTask>();
                            while (woJobTasksTasksTable.Current != null && woJobTasksTasksTable.Current.RefWO == wo.Id && string.CompareOrdinal(woJobTasksTasksTable.Current.JobId, jobTask.Id) < 0) woJobTasksTasksTable.MoveNext();
                            while (woJobTasksTasksTable.Current != null && woJobTasksTasksTable.Current.RefWO == wo.Id && woJobTasksTasksTable.Current.JobId == jobTask.Id)
                            {
                                woJobTasksTasksTable.Current.FromDB(cultureAndGlobalizationService);
                                jobTask.Tasks.Add(woJobTasksTasksTable.Current);
                                woJobTasksTasksTable.MoveNext();
                            }
                            jobTask.Files = jobTask.Files ?? new List<WOJobTaskFile>();
                            while (woJobTaskFilesTable.Current != null && woJobTaskFilesTable.Current.RefWO == wo.Id && string.CompareOrdinal(woJobTaskFilesTable.Current.RefJobTask, jobTask.Id) < 0) woJobTaskFilesTable.MoveNext();
                            while (woJobTaskFilesTable.Current != null && woJobTaskFilesTable.Current.RefWO == wo.Id && woJobTaskFilesTable.Current.RefJobTask == jobTask.Id)
                            {
                                jobTask.Files.Add(woJobTaskFilesTable.Current);
                                woJobTaskFilesTable.MoveNext();
                            }
                            wo.JobTasks.Add(jobTask);
                            // Task and file rows of this work order whose job id sorts after the
                            // last job task stay on their cursors when the RefWO test ends the
                            // inner loops.
                            woJobTasksTable.MoveNext();
                        }
                        wo.Tasks = wo.Tasks ?? new List<WOTask>();
                        SkipUnmatchedChildren(woTasksTable, x => x.RefWO, wo.Id);
                        while (woTasksTable.Current != null && woTasksTable.Current.RefWO == wo.Id)
                        {
                            wo.Tasks.Add(woTasksTable.Current);
                            woTasksTable.MoveNext();
                        }
                        wo.Parts = wo.Parts ?? new List<WOPart>();
                        SkipUnmatchedChildren(woPartsTable, x => x.RefWO, wo.Id);
                        while (woPartsTable.Current != null && woPartsTable.Current.RefWO == wo.Id)
                        {
                            wo.Parts.Add(woPartsTable.Current);
                            woPartsTable.MoveNext();
                        }
                        wo.Signatures = wo.Signatures ?? new List<WOSignature>();
                        SkipUnmatchedChildren(woSignaturesTable, x => x.RefWO, wo.Id);
                        while (woSignaturesTable.Current != null && woSignaturesTable.Current.RefWO == wo.Id)
                        {
                            wo.Signatures.Add(woSignaturesTable.Current);
                            woSignaturesTable.MoveNext();
                        }
                        wo.TakenSignatures = wo.TakenSignatures ?? new List<WRSignature>();
                        SkipUnmatchedChildren(woTakenSignsTable, x => x.RefWO, wo.Id);
                        while (woTakenSignsTable.Current != null && woTakenSignsTable.Current.RefWO == wo.Id)
                        {
                            woTakenSignsTable.Current.FromDB(cultureAndGlobalizationService);
                            wo.TakenSignatures.Add(woTakenSignsTable.Current);
                            woTakenSignsTable.MoveNext();
                        }

                        // No list is prepared for the report, so WR keeps its loaded value when no
                        // report row references this work order.
                        SkipUnmatchedChildren(woWorkReportsTable, x => x.RefWo, wo.Id);
                        while (woWorkReportsTable.Current != null && woWorkReportsTable.Current.RefWo == wo.Id)
                        {
                            // Every matching report is assigned in turn, so when several rows
                            // share one RefWo, the last in cursor order remains on WR and FromDB
                            // runs on each of them.
                            wo.WR = woWorkReportsTable.Current;
                            wo.WR.FromDB(cultureAndGlobalizationService);
                            woWorkReportsTable.MoveNext();
                        }
                        wo.Technicians = wo.Technicians ?? new List<WOTechnician>();
                        SkipUnmatchedChildren(woTechsTable, x => x.RefWO, wo.Id);
                        while (woTechsTable.Current != null && woTechsTable.Current.RefWO == wo.Id)
                        {
                            wo.Technicians.Add(woTechsTable.Current);
                            woTechsTable.MoveNext();
                        }

                        // Work orders are appended in the same Id order in which they were read.
                        result.Add(wo);
                    }

                    // Only reports that were attached in the first pass are filled. They are
                    // sorted here with ordinal comparison so that the RefWR cursors can advance
                    // monotonically. Report rows with no matching work order never receive
                    // children.
                    foreach (var workReport in result.Where(x => x.WR != null).Select(x => x.WR).OrderBy(x => x.Id, StringComparer.Ordinal))
                    {
                        // As with work orders, an existing list is kept and a null list becomes an
                        // empty one. Every visited report therefore exposes non-null child lists.
                        workReport.NewParts = workReport.NewParts ?? new List<WRNewPart>();
                        // Rows whose reference is unset or below this report have no collected report.
                        SkipUnmatchedChildren(wrNewPartsTable, x => x.RefWR, workReport.Id);
                        while (wrNewPartsTable.Current != null && wrNewPartsTable.Current.RefWR == workReport.Id)
                        {
                            workReport.NewParts.Add(wrNewPartsTable.Current);
                            wrNewPartsTable.MoveNext();
                        }
                        workReport.Files = workReport.Files ?? new List<WRFile>();
                        SkipUnmatchedChildren(wrFilesTable, x => x.RefWR, workReport.Id);
                        while (wrFilesTable.Current != null && wrFilesTable.Current.RefWR == workReport.Id)
                        {
                            // Report files and meters are converted with FromDB before being
                            // attached, using the same culture service as the first pass.
                            wrFilesTable.Current.FromDB(cultureAndGlobalizationService);
                            workReport.Files.Add(wrFilesTable.Current);
                            wrFilesTable.MoveNext();
                        }
                        workReport.Meters = workReport.Meters ?? new List<WRMeter>();
                        SkipUnmatchedChildren(wrMetersTable, x => x.RefWR, workReport.Id);
                        while (wrMetersTable.Current != null && wrMetersTable.Current.RefWR == workReport.Id)
                        {
                            wrMetersTable.Current.FromDB(cultureAndGlobalizationService);
                            workReport.Meters.Add(wrMetersTable.Current);
                            wrMetersTable.MoveNext();
                        }
                        workReport.JobTasks = workReport.JobTasks ?? new List<WRJobTask>();
                        // Job tasks are sorted by RefWR then Id, matching the RefWR, JobId order of
                        // their tasks.
                        SkipUnmatchedChildren(wrJobTasks, x => x.RefWR, workReport.Id);
                        // Both job task cursors are moved to the current report before the nested
                        // loop pairs tasks with their job task by JobId.
                        SkipUnmatchedChildren(wrjobTaskTasks, x => x.RefWR, workReport.Id);
                        while (wrJobTasks.Current != null && wrJobTasks.Current.RefWR == workReport.Id)
                        {
                            var wrJobTask = wrJobTasks.Current;
                            wrJobTask.Tasks = wrJobTask.Tasks ?? new List<WRJobTaskTask>();
                            while (wrjobTaskTasks.Current != null && wrjobTaskTasks.Current.RefWR == workReport.Id && string.CompareOrdinal(wrjobTaskTasks.Current.JobId, wrJobTask.Id) < 0) wrjobTaskTasks.MoveNext();
                            while (wrjobTaskTasks.Current != null && wrjobTaskTasks.Current.RefWR == workReport.Id && wrjobTaskTasks.Current.JobId == wrJobTask.Id)
                            {
                                wrjobTaskTasks.Current.FromDB(cultureAndGlobalizationService);
                                wrJobTask.Tasks.Add(wrjobTaskTasks.Current);
                                wrjobTaskTasks.MoveNext();
                            }
                            // wrJobTasks.Current is the same object as wrJobTask, so the report
                            // receives the job task that was just filled with its tasks.
                            workReport.JobTasks.Add(wrJobTasks.Current);
                            wrJobTasks.MoveNext();
                        }
                        workReport.Tasks = workReport.Tasks ?? new List<WRTask>();
                        SkipUnmatchedChildren(wrTasks, x => x.RefWR, workReport.Id);
                        while (wrTasks.Current != null && wrTasks.Current.RefWR == workReport.Id)
                        {
                            workReport.Tasks.Add(wrTasks.Current);
                            wrTasks.MoveNext();
                        }
                        workReport.Parts = workReport.Parts ?? new List<WRPart>();
                        SkipUnmatchedChildren(wrParts, x => x.RefWR, workReport.Id);
                        while (wrParts.Current != null && wrParts.Current.RefWR == workReport.Id)
                        {
                            workReport.Parts.Add(wrParts.Current);
                            wrParts.MoveNext();
                        }
                        workReport.NewTechnicians = workReport.NewTechnicians ?? new List<WRNewTechnician>();
                        SkipUnmatchedChildren(wrNewTechs, x => x.RefWR, workReport.Id);
                        while (wrNewTechs.Current != null && wrNewTechs.Current.RefWR == workReport.Id)
                        {
                            workReport.NewTechnicians.Add(wrNewTechs.Current);
                            wrNewTechs.MoveNext();
                        }
                        workReport.Technicians = workReport.Technicians ?? new List<WRTechnician>();
                        SkipUnmatchedChildren(wrTechs, x => x.RefWR, workReport.Id);
                        while (wrTechs.Current != null && wrTechs.Current.RefWR == workReport.Id)
                        {
                            workReport.Technicians.Add(wrTechs.Current);
                            wrTechs.MoveNext();
                        }
                    }

                    stopwatch.Stop();
                    // Elapsed time is logged in seconds, together with the number of work orders
                    // returned. Attached reports are not included in the count.
                    mvxLog.Trace("Took {0} secs to load {1} workorders ", stopwatch.Elapsed.TotalSeconds, result.Count);
                    // The list is returned from inside the lock, so the awaited task completes
                    // only after the lock has been released.
                    return result;
                }
            });
        }
    }
}
