/*
 * Removes work orders and work reports, with their dependent rows, from the local SQLite store,
 * and reads one work order as a list line. DeleteBackOfficeWorkOrders first gathers the IDs of
 * work reports that point to the given work orders and hands them to DeleteWorkReports. It then
 * clears each work-order child table and finally the work orders themselves. Both delete paths
 * walk the ID list in pages of pageSize and run their database calls under the shared locker, so
 * they serialise with other members that take the same lock.
 */
using DMA.Common.ModelsAbstractClass;
using CyveRo.Mobile.Core.Interfaces;
using CyveRo.Mobile.Core.Models;
using MvvmCross;
using MvvmCross.Logging;
using SQLite;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace CyveRo.Mobile.Core.DL
{
    public partial class CyveRoMobileDatabase : IDBService
    {
        /// <summary>
        /// The work-report lookup runs on the calling thread; only the deletes are pushed to
        /// Task.Run. An empty list gives zero pages, so nothing is read or deleted.
        /// </summary>
        public async Task DeleteBackOfficeWorkOrders(IList<string> workOrderIds)
        {
            if (workOrderIds == null)
                throw new ArgumentNullException(nameof(workOrderIds));

            var page = 0;
            var count = workOrderIds.Count;
            // Ceiling division: with 250 IDs and a page size of 100, pageMax is 3, and the third
            // page takes Math.Min(100, 250 - 200) = 50 IDs.
            var pageMax = count % pageSize == 0 ? count / pageSize : count / pageSize + 1;
            var wReportIds = new List<string>();
            page = 0;

            while (page < pageMax)
            {
                var toDeleteCount = Math.Min(pageSize, count - (page * pageSize));
                var currentIds = workOrderIds.Skip(page * pageSize).Take(toDeleteCount);

                List<ObjectId> currentWorkReportsIds;
                lock (locker)
                {
                    // Each page's Contains becomes an SQL IN list of at most pageSize IDs, and
                    // only the Id column is projected into ObjectId.
                    currentWorkReportsIds = Database.Table<WorkReport>().Where(x => currentIds.Contains(x.RefWo)).Select(x => new ObjectId { Id = x.Id }).ToList();
                }

                if (currentWorkReportsIds.Any())
                    wReportIds.AddRange(currentWorkReportsIds.Select(x => x.Id));

                page++;
            }

            // Reports are removed, with their own child rows, before any work-order rows are
            // touched. The empty check avoids starting a background task for nothing.
            if (wReportIds.Count > 0)
                await DeleteWorkReports(wReportIds);

            await Task.Run(() =>
            {
                lock (locker)
                {
                    // pageMax from the lookup phase is reused here, so the list must keep the same
                    // size while the call is running.
                    page = 0;
                    count = workOrderIds.Count;
                    page = 0;

                    while (page < pageMax)
                    {
                        var toDeleteCount = Math.Min(pageSize, count - (page * pageSize));
                        var currentIds = workOrderIds.Skip(page * pageSize).Take(toDeleteCount);
                        // Child tables keyed by RefWO are cleared before the WorkOrder rows of the
                        // same page. The lock is held across all pages, so code that takes locker
                        // never sees a page half removed.
                        Database.Table<WOAuthorizedState>().Delete(x => currentIds.Contains(x.RefWO));
                        Database.Table<WOMeter>().Delete(x => currentIds.Contains(x.RefWO));
                        Database.Table<UserInWosLine>().Delete(x => currentIds.Contains(x.RefWO));
                        Database.Table<WOFile>().Delete(x => currentIds.Contains(x.RefWO));
                        Database.Table<WORelatedFile>().Delete(x => currentIds.Contains(x.RefWO));
                        Database.Table<WOSignature>().Delete(x => currentIds.Contains(x.RefWO));
                        Database.Table<WRSignature>().Delete(x => currentIds.Contains(x.RefWO));
                        Database.Table<WOTask>().Delete(x => currentIds.Contains(x.RefWO));
                        Database.Table<WOJobTask>().Delete(x => currentIds.Contains(x.RefWO));
                        Database.Table<WOJobTaskTask>().Delete(x => currentIds.Contains(x.RefWO));
                        Database.Table<WOJobTaskFile>().Delete(x => currentIds.Contains(x.RefWO));
                        Database.Table<WOPart>().Delete(x => currentIds.Contains(x.RefWO));
                        Database.Table<WOTechnician>().Delete(x => currentIds.Contains(x.RefWO));
                        Database.Table<WorkOrder>().Delete(x => currentIds.Contains(x.Id));

                        page++;
                    }
                }
            });
        }

        /// <summary>
        /// Wraps one ID in a list; both null and empty strings throw ArgumentNullException.
        /// </summary>
        public async Task DeleteWorkReport(string wReportId)
        {
            if (string.IsNullOrEmpty(wReportId))
                throw new ArgumentNullException(nameof(wReportId));

            var wReports = new List<string>() { wReportId };
            await DeleteWorkReports(wReports);
        }

        public async Task DeleteWorkReports(IList<string> wReportIds)
        {
            if (wReportIds == null)
                throw new ArgumentNullException(nameof(wReportIds));

            await Task.Run(() =>
            {
                lock (locker)
                {
                    var page = 0;
                    var count = wReportIds.Count;
                    page = 0;

                    // Gives the same page count as pageMax in the work-order path: 250 IDs at a
                    // page size of 100 run pages 0, 1 and 2.
                    while (page * pageSize < count)
                    {
                        var toDeleteCount = Math.Min(pageSize, count - (page * pageSize));
                        var currentIds = wReportIds.Skip(page * pageSize).Take(toDeleteCount);
                        // Every child table keyed by RefWR is emptied for the page before the
                        // WorkReport rows themselves.
                        Database.Table<WRNewPart>().Delete(x => currentIds.Contains(x.RefWR));
                        Database.Table<WRFile>().Delete(x => currentIds.Contains(x.RefWR));
                        Database.Table<WRMeter>().Delete(x => currentIds.Contains(x.RefWR));
                        Database.Table<WRJobTask>().Delete(x => currentIds.Contains(x.RefWR));
                        Database.Table<WRJobTaskTask>().Delete(x => currentIds.Contains(x.RefWR));
                        Database.Table<WRTask>().Delete(x => currentIds.Contains(x.RefWR));
                        Database.Table<WRPart>().Delete(x => currentIds.Contains(x.RefWR));
                        Database.Table<WRNewTechnician>().Delete(x => currentIds.Contains(x.RefWR));
                        Database.Table<WRTechnician>().Delete(x => currentIds.Contains(x.RefWR));
                        Database.Table<WorkReport>().Delete(x => currentIds.Contains(x.Id));

                        page++;
                    }
                }
            });
        }
        public WorkOrderLine GetBackOfficeWorkOrderLine(string id)
        {
            if (string.IsNullOrEmpty(id))
                throw new ArgumentNullException(nameof(id));

            // The table names for work orders and assets come from fields and are concatenated in,
            // while the id is bound to ?1. Asset shows the asset's code and designation when the
            // asset row is found, else the stored AssetCode. State and WorkType prefer the work
            // report's value over the work order's. TotalFiles counts the joined WOFile rows and
            // DownloadedFiles sums IsDownloaded. IsModified is true when a work report exists for
            // the order.
            string query =
                " select wo.Id , wo.Code, wo.Title,  case " +
                "         when boasset.Id is not null then boasset.Code || ' - ' || boasset.Designation " +
                "         else wo.AssetCode " +
                "  end Asset, " +
                " wo.DueStartDateUtc as DueStartDateTime, " +
                " coalesce(wrstate.Value, wostate.Value) as State, coalesce(wrtype.Value, wotype.Value) as WorkType, " +
                " coalesce(count(wof.Id), 0) as TotalFiles, coalesce(sum(wof.IsDownloaded), 0) as DownloadedFiles, " +
                " wr.HasSyncError as IsInError, wr.SyncWanted as IsToSync, (wr.Id is not null) as IsModified, " +
                " wop.PriorityColor as Priority, wo.AssetPlaceName as AssetPlace" +
                " from " + backOfficeWorkOrderTableName + " wo " +

                " left join WorkReport wr on wo.Id = wr.RefWo " +
                " left join WOFile wof on wof.RefWo = wo.Id " +
                " left join WorkState wostate on wo.RefState = wostate.Id " +
                " left join WorkType wotype on wo.RefType = wotype.Id " +
                " left join WorkState wrstate on wr.RefState = wrstate.Id " +
                " left join WorkType wrtype on wr.RefType = wrtype.Id " +
                " left join WorkPriority wop on wo.RefPriority = wop.Id " +
                " left join " + backOfficeAssetName + " boasset on wo.AssetId = boasset.Id " +
                " where wo.Id = ?1 " +
                " limit 1 ";

            try
            {
                WorkOrderLine line = null;

                lock (locker)
                {
                    // Maps the first row onto WorkOrderLine by the column aliases in the query.
                    line = Database.FindWithQuery<WorkOrderLine>(query, id);
                }

                // Only the Kind is set to Utc; the clock value itself is not shifted.
                if (line != null)
                    line.DueStartDateTime = DateTime.SpecifyKind(line.DueStartDateTime, DateTimeKind.Utc); //fix util pour forcer l'heure.. parfois a utc parfois a null peu importe
                return line;
            }
            catch (SQLiteException ex)
            {
                // Logs the message, then rethrows with the original stack, so callers still see
                // the failure.
                this.mvxLog.Error(ex.Message);
                throw;
            }
        }
    }
}
