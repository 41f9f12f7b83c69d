/*
 * Reads and deletes work requests in the shared SQLite database. The app's own requests and
 * back-office requests are each read into a WorkRequestLine display row using raw SQL joins. Ids
 * of both kinds are listed through one query helper, and back-office requests are loaded with
 * their files and recipients or deleted in pages. Every database call here runs inside lock
 * (locker), so it is serialized with the class's other access, and the async methods use Task.Run
 * to keep blocking queries off the caller's thread. Query errors are logged and rethrown with the
 * original stack.
 */
using CyveRo.Mobile.Core.Models;
using MvvmCross;
using MvvmCross.Logging;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using System.Linq.Expressions;
using CyveRo.Mobile.Core.Interfaces;
using DMA.Common.WorkOrdersEnums;

namespace CyveRo.Mobile.Core.DL
{
    /// <summary>
    /// The central class of a SQLite database service
    /// </summary>
    public partial class CyveRoMobileDatabase : IDBService
    {
        #region BackOffice WorkRequests

        /// <summary>
        /// Ignores a null report. Otherwise each null child collection becomes an empty list, so
        /// later code can iterate without null checks, and every child gets the report's current Id
        /// in RefWR. This should run after the report's Id is final, because the links copy its
        /// value at call time.
        /// </summary>
        private void SetWorkReportLinks(WorkReport workReport)
        {
            if (workReport == null)
                return;
            workReport.Files = workReport.Files ?? new List<WRFile>();
            foreach (var file in workReport.Files)
                file.RefWR = workReport.Id;
            workReport.Meters = workReport.Meters ?? new List<WRMeter>();
            foreach (var meter in workReport.Meters)
                meter.RefWR = workReport.Id;
            workReport.JobTasks = workReport.JobTasks ?? new List<WRJobTask>();
            foreach (var jobTask in workReport.JobTasks)
            {
                jobTask.RefWR = workReport.Id;
                // Sub-tasks of a job task carry two links: JobId to their job task and RefWR to
                // the report.
                jobTask.Tasks = jobTask.Tasks ?? new List<WRJobTaskTask>();
                foreach (var task in jobTask.Tasks)
                {
                    task.JobId = jobTask.Id;
                    task.RefWR = workReport.Id;
                }
            }
            workReport.Tasks = workReport.Tasks ?? new List<WRTask>();
            foreach (var task in workReport.Tasks)
                task.RefWR = workReport.Id;
            workReport.NewParts = workReport.NewParts ?? new List<WRNewPart>();
            foreach (var newPart in workReport.NewParts)
                newPart.RefWR = workReport.Id;
            workReport.Parts = workReport.Parts ?? new List<WRPart>();
            foreach (var part in workReport.Parts)
                part.RefWR = workReport.Id;
            workReport.NewTechnicians = workReport.NewTechnicians ?? new List<WRNewTechnician>();
            foreach (var technician in workReport.NewTechnicians)
                technician.RefWR = workReport.Id;
            workReport.Technicians = workReport.Technicians ?? new List<WRTechnician>();
            foreach (var technician in workReport.Technicians)
                technician.RefWR = workReport.Id;
        }

        /// <summary>
        /// Deletes ids in pages of pageSize, so each Contains filter holds at most pageSize ids. A
        /// null list throws ArgumentNullException, and an empty list deletes nothing.
        /// </summary>
        public async Task DeleteBackOfficeWorkRequests(IList<string> workRequestIds)
        {
            if (workRequestIds is null)
            {
                throw new ArgumentNullException(nameof(workRequestIds));
            }

            int page = 0;
            int total = workRequestIds.Count;
            // Ceiling division. With pageSize 100, 250 ids give 2 full pages plus a remainder, so
            // 3 pages, while 200 ids give exactly 2. A pageSize of zero would throw
            // DivideByZeroException.
            int pageMax = total % pageSize == 0 ? total / pageSize : total / pageSize + 1;
            await Task.Run(() =>
            {
                lock (locker)
                {
                    page = 0;
                    total = workRequestIds.Count;
                    page = 0;
                    while (page < pageMax)
                    {
                        // The last page takes only what is left: with 250 ids and pageSize 100,
                        // page 2 takes min(100, 250 - 200) = 50.
                        int take = Math.Min(pageSize, total - page * pageSize);
                        // The Skip/Take sequence is lazy and is enumerated again by each of the
                        // three deletes below.
                        var currentIds = workRequestIds.Skip(page * pageSize).Take(take);
                        // Files and recipients pointing at these requests are removed before the
                        // request rows themselves.
                        Database.Table<WReqBackOfficeFiles>()
                            .Delete(x => currentIds.Contains(x.RefWReq));
                        Database.Table<WRNewWorkRequestRecipient>()
                            .Delete(x => currentIds.Contains(x.RefWR));
                        Database.Table<BackOfficeWorkRequest>()
                            .Delete(x => currentIds.Contains(x.Id));
                        page++;
                    }
                }
            });
        }

        /// <summary>
        /// The query text is built from SQL fragments, and the helper collects parameters as both
        /// subqueries are written, so its single Parameters list lines up with every placeholder
        /// across the union. The inError and toSend filters apply only to app-created requests, so
        /// back-office ids are added only when neither filter is set. UNION also drops duplicate
        /// rows.
        /// </summary>
        public List<ObjectId> GetAllWorkRequestIds(string searchText, string refRequester, bool inError, bool toSend, bool withFile)
        {
            ISqlQueryHelper sqlQueryHelper = sqlQueryHelperFactory.CreateHelper();
            string query = GetWorkRequestIdsQuery(searchText, refRequester, inError, toSend, withFile, sqlQueryHelper);
            if (!inError && !toSend)
            {
                query += " union ";
                query += GetBOWorkRequestIdsQuery(searchText, refRequester, withFile, sqlQueryHelper);
            }
            // In SQLite, ORDER BY on a compound select must name a result column, so both
            // subqueries have to expose WRCreationDateUtc; the newest requests come first.
            query += " order by WRCreationDateUtc desc ";
            try
            {
                lock (locker)
                {
                    var x = Database.Query<ObjectId>(query, sqlQueryHelper.Parameters);
                    return x;
                }
            }
            catch (Exception ex)
            {
                mvxLog.Error(ex.Message);
                throw;
            }
        }


        /// <summary>
        /// Throws ArgumentNullException for a null or empty id and returns null when no row
        /// matches. The left joins keep the request even when its type, priority, files or asset
        /// are missing. The group by collapses the one row per file from the file join, so
        /// count(wrf.Id) is the file count and HasFile becomes 1 when there is at least one file.
        /// Asset shows "Code - Designation" from the back-office asset when AssetId matches one,
        /// otherwise the stored AssetCode.
        /// </summary>
        public WorkRequestLine GetAppWorkRequestLine(string id)
        {
            if (string.IsNullOrEmpty(id))
            {
                throw new ArgumentNullException(nameof(id));
            }

            string query = " select workRequest.Id, workRequest.Title, workRequest.CreationDateUtc, workRequest.DueStartDateUtc, " +
                                    "workRequest.HasSyncError as IsInError, workRequest.RefBody,workRequest.RefRecipient,\r\n" +
                                    "SyncWanted as IsToSync, coalesce(count(wrf.Id) > 0, 0) as HasFile,\r\n" +
                                    "case  \r\n" +
                                    "    when boasset.Id is not null then boasset.Code || ' - ' || boasset.Designation\r\n" +
                                    "    else workRequest.AssetCode\r\n" +
                                    "end Asset,\r\n" +
                                    "wp.PriorityColor as CellSideColor, wt.Value as TypeLabel\r\n" +
                                    $"from {appWorkRequestTableName} workRequest\r\n" +
                                    "left join WorkType wt on workRequest.RefType = wt.Id\r\n" +
                                    "left join WorkPriority wp on workRequest.RefPriority = wp.Id\r\n" +
                                    "left join WReqFile wrf on workRequest.Id =  wrf.RefWReq\r\n" +
                                    $"left join {backOfficeAssetName} boasset on workRequest.AssetId = boasset.Id\r\n" +
                                    "where workRequest.Id = ?\r\n" +
                                    "group by workRequest.Id, workRequest.Title, workRequest.CreationDateUtc, IsInError, IsToSync, Asset";
            try
            {
                WorkRequestLine workRequestLine = null;
                lock (locker)
                {
                    workRequestLine = Database.FindWithQuery<WorkRequestLine>(query, id);
                }
                // SpecifyKind only tags the stored value as UTC without shifting it, so later
                // conversion to local time treats it correctly.
                if (workRequestLine != null)
                    workRequestLine.CreationDateUtc = DateTime.SpecifyKind(workRequestLine.CreationDateUtc, DateTimeKind.Utc);
                return workRequestLine;
            }
            catch (Exception ex)
            {
                // Logged at Trace level, then rethrown.
                mvxLog.Trace(ex.Message);
                throw;
            }
        }

        /// <summary>
        /// Returns null without loading children when the id is not found. Otherwise the entity's
        /// FromDB runs with the culture service, and files and recipients are attached by matching
        /// RefWReq and RefWR to the id. The whole load sits under one lock, so the parent and its
        /// children are read together.
        /// </summary>
        public async Task<BackOfficeWorkRequest> GetBackOfficeWorkRequestWithChilds(string id)
        {
            if (string.IsNullOrEmpty(id))
            {
                throw new ArgumentNullException(nameof(id));
            }
            return await Task.Run(() =>
            {
                try
                {
                    lock (locker)
                    {
                        var workRequest = Database.Table<BackOfficeWorkRequest>().FirstOrDefault(x => x.Id == id);
                        if (workRequest != null)
                        {
                            workRequest.FromDB(cultureAndGlobalizationService);
                            workRequest.Files = Database.Table<WReqBackOfficeFiles>().Where(x => x.RefWReq == id).ToList();
                            workRequest.Recipients = Database.Table<WRNewWorkRequestRecipient>().Where(x => x.RefWR == id).ToList();
                        }
                        return workRequest;
                    }
                }
                catch (Exception ex)
                {
                    mvxLog.Trace(ex.Message);
                    throw;
                }
            });
        }

        /// <summary>
        /// Back-office variant of the line query. RefRecipient is replaced by the recipient's
        /// "LastName FirstName" display name, and WorkOrderState comes from WorkState. TotalFiles
        /// counts the joined file rows, and DownloadedFiles sums IsDownloaded: for example, three
        /// files with two flagged 1 give 3 and 2. Both fall back to 0 through coalesce when nothing
        /// is joined.
        /// </summary>
        public WorkRequestLine GetBackOfficeWorkRequestLine(string id)
        {
            if (string.IsNullOrEmpty(id))
            {
                throw new ArgumentNullException(nameof(id));
            }

            string q = " select workRequest.Id, workRequest.Code, workRequest.Title, workRequest.CreationDateUtc, workRequest.DueStartDateUtc,\r\n" +
                                "bor.LastName || ' ' || bor.FirstName as RefRecipient,\r\n" +
                                "case  \r\n" +
                                "    when boasset.Id is not null then boasset.Code || ' - ' ||boasset.Designation\r\n" +
                                "    else workRequest.AssetCode\r\n" +
                                "end Asset,\r\n" +
                                "workRequest.StateLabel, workRequest.RefBody,\r\n" +
                                "wp.PriorityColor as CellSideColor, wt.Value as TypeLabel,\r\n" +
                                "coalesce(count(wrf.Id), 0) as TotalFiles, coalesce(sum(wrf.IsDownloaded), 0) as DownloadedFiles,\r\n" +
                                "workRequest.WorkOrderCode, ws.Value as WorkOrderState\r\n" +
                                $"from {backOfficeWorkRequestTableName} workRequest\r\n" +
                                "left join WReqBackOfficeFiles wrf on wrf.RefWReq = workRequest.Id\r\n" +
                                "left join WorkType wt on workRequest.RefType = wt.Id\r\n" +
                                "left join BackOfficeRecipient bor on workRequest.RefRecipient = bor.Id\r\n" +
                                "left join WorkPriority wp on workRequest.RefPriority = wp.Id\r\n" +
                                "left join WorkState ws on workRequest.WorkOrderRefState = ws.Id\r\n" +
                                $"left join {backOfficeAssetName} boasset on workRequest.AssetId = boasset.Id\r\n" +
                                "where workRequest.Id = ?";
            try
            {
                WorkRequestLine workRequestLine = null;
                lock (locker)
                {
                    workRequestLine = Database.FindWithQuery<WorkRequestLine>(q, id);
                }
                // Same UTC tagging as the app-created line, so both list sources return comparable
                // dates.
                if (workRequestLine != null)
                    workRequestLine.CreationDateUtc = DateTime.SpecifyKind(workRequestLine.CreationDateUtc, DateTimeKind.Utc);
                return workRequestLine;
            }
            catch (Exception ex)
            {
                // Logged at Trace level, then rethrown.
                mvxLog.Trace(ex.Message);
                throw;
            }
        }


        #endregion
    }
}
