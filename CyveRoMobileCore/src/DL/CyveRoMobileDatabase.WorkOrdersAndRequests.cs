/*
 * Reads and writes the work orders, work requests and work reports kept in the local SQLite-net
 * database, with the rows that hang off them, and builds the SQL that lists matching ids for
 * search screens. Every read or write of Database runs inside lock(locker). The async methods move
 * that work onto the thread pool with Task.Run, so an awaiting caller does not block its own
 * thread. GetWorkRequest and GetWorkRequestsWhere instead take the lock on the caller's thread.
 * Parents and children are joined in memory by their Ref columns, and saves set those columns on
 * the children before writing. The two id-query builders add their parameters to the
 * ISqlQueryHelper they are given, so the returned text must be run with that helper's Parameters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using CyveRo.Mobile.Core.Interfaces;
using CyveRo.Mobile.Core.Models;

namespace CyveRo.Mobile.Core.DL
{
    /// <summary>
    /// Shared part of the database: the lock that serialises every access to the connection, the
    /// table names used in hand-written SQL, and the loads and saves of whole documents.
    /// </summary>
    public partial class CyveRoMobileDatabase : IDBService
    {
        /// <summary>
        /// One lock for every database object of the app (the admin service included), because
        /// they share one SQLite file.
        /// </summary>
        protected static readonly object locker = new object();

        // SQLite-net names each table after its model class.
        private const string appWorkOrderTableName = nameof(AppWorkOrder);
        private const string appWorkRequestTableName = nameof(AppWorkRequest);
        private const string backOfficeAssetBodyName = nameof(BackOfficeAssetBody);
        private const string backOfficeAssetInterventionHistoryName = nameof(BackOfficeAssetInterventionHistory);
        private const string backOfficeAssetMeasureName = nameof(BackOfficeAssetMeasure);
        private const string backOfficeAssetMeterName = nameof(BackOfficeAssetMeter);
        private const string backOfficeAssetName = nameof(BackOfficeAsset);
        private const string BackOfficeInventoryPartTableName = nameof(BackOfficeInventoryPart);
        private const string BackOfficeInventoryTableName = nameof(BackOfficeInventory);
        private const string backOfficeIssuerBodyName = nameof(BackOfficeIssuerBody);
        private const string backOfficeIssuerName = nameof(BackOfficeIssuer);
        private const string backOfficePartBodyName = nameof(BackOfficePartBody);
        private const string backOfficePartName = nameof(BackOfficePart);
        private const string backOfficePartStockName = nameof(BackOfficePartStock);
        private const string BackOfficePartTableName = nameof(BackOfficePart);
        private const string backOfficeRecipientBodyName = nameof(BackOfficeRecipientBody);
        private const string backOfficeRecipientName = nameof(BackOfficeRecipient);
        private const string backOfficeStorageLocationName = nameof(BackOfficeStorageLocation);
        private const string backOfficeStoreBodyName = nameof(BackOfficeStoreBody);
        private const string backOfficeStoreName = nameof(BackOfficeStore);
        private const string backOfficeTechnicianBodyName = nameof(BackOfficeTechnicianBody);
        private const string backOfficeTechnicianName = nameof(BackOfficeTechnician);
        private const string backOfficeWorkingRequestTypeBodyName = nameof(BackOfficeWorkingRequestTypeBody);
        private const string backOfficeWorkingRequestTypeName = nameof(BackOfficeWorkingRequestType);
        /// <summary>
        /// The class name WorkOrder is used here, so hand-written SQL on back-office work orders
        /// reads the WorkOrder table. The same text becomes the ObjectType value in
        /// GetWorkOrdersLightWhere.
        /// </summary>
        private const string backOfficeWorkOrderTableName = nameof(WorkOrder);
        private const string backOfficeWorkRequestTableName = nameof(BackOfficeWorkRequest);
        private const string BodyRightDocumentName = nameof(BodyRightDocument);
        private const string InventoryReportPartTableName = nameof(InventoryReportPart);
        private const string InventoryReportTableName = nameof(InventoryReport);
        private const string SharedRightDocumentName = nameof(SharedRightDocument);

        /// <summary>
        /// Loads the back-office work order with all its children, or null.
        /// </summary>
        public async Task<WorkOrder> GetBackOfficeWorkOrderWithChilds(string id)
        {
            // Only moves the synchronous GetWorkOrder onto a thread-pool thread; all the loading
            // is done by that method.
            return await Task.Run(() => GetWorkOrder(id));
        }

        /// <summary>
        /// Loads every back-office work request with its files and recipients.
        /// </summary>
        public async Task<IList<BackOfficeWorkRequest>> GetBackOfficeWorkRequestsWithChilds()
        {
            return await Task.Run(() =>
            {
                lock (locker)
                {
                    // Three whole-table reads take the place of one query per request. Files and
                    // recipients are grouped once by their request reference and then handed out
                    // in the loop.
                    List<BackOfficeWorkRequest> workRequests = Database.Table<BackOfficeWorkRequest>().ToList();
                    ILookup<string, WReqBackOfficeFiles> files = Database.Table<WReqBackOfficeFiles>().ToList().ToLookup(x => x.RefWReq);
                    ILookup<string, WRNewWorkRequestRecipient> recipients = Database.Table<WRNewWorkRequestRecipient>().ToList().ToLookup(x => x.RefWR);
                    foreach (BackOfficeWorkRequest workRequest in workRequests)
                    {
                        workRequest.FromDB(cultureAndGlobalizationService);
                        // A lookup indexed with a key it lacks gives an empty sequence, so a
                        // request with no files or recipients gets an empty list, never null.
                        workRequest.Files = files[workRequest.Id].ToList();
                        workRequest.Recipients = recipients[workRequest.Id].ToList();
                    }

                    return (IList<BackOfficeWorkRequest>)workRequests;
                }
            });
        }

        /// <summary>
        /// Loads the work request created on the device with its files and recipients, or null.
        /// </summary>
        public AppWorkRequest GetWorkRequest(string id)
        {
            lock (locker)
            {
                // Null when no device request has this id. Children are loaded only for a found
                // row, so a missing id costs one query.
                AppWorkRequest workRequest = Database.Table<AppWorkRequest>().FirstOrDefault(x => x.Id == id);
                if (workRequest != null)
                {
                    LoadWorkRequestChilds(workRequest);
                }

                return workRequest;
            }
        }

        /// <summary>
        /// Loads the device's work requests that match the clause, each with its files and
        /// recipients.
        /// </summary>
        public List<AppWorkRequest> GetWorkRequestsWhere(Expression<Func<AppWorkRequest, bool>> whereClause)
        {
            lock (locker)
            {
                // SQLite-net translates the clause to SQL, so it may use only what that
                // translation supports. Children are then loaded with two more queries per
                // matching request, all under the same lock.
                List<AppWorkRequest> workRequests = Database.Table<AppWorkRequest>().Where(whereClause).ToList();
                foreach (AppWorkRequest workRequest in workRequests)
                {
                    LoadWorkRequestChilds(workRequest);
                }

                return workRequests;
            }
        }

        /// <summary>
        /// Ids of the back-office work orders of the given bodies whose code or title contains the
        /// search text, by code.
        /// </summary>
        public async Task<IList<ObjectId>> GetWorkOrdersLightWhere(string search, IList<string> bodyIds)
        {
            return await Task.Run(() =>
            {
                // A new helper per call keeps this query's parameters apart from those of any
                // other query built at the same time.
                ISqlQueryHelper helper = sqlQueryHelperFactory.CreateHelper();
                string query = $" select wo.Id as Id, '{backOfficeWorkOrderTableName}' as ObjectType from {backOfficeWorkOrderTableName} wo ";
                var conditions = new List<string>();
                // A null or empty body list means no body filter at all, not an empty result.
                if (bodyIds != null && bodyIds.Count > 0)
                {
                    conditions.Add(" wo.RefBody in " + helper.AddInParameters(bodyIds.Cast<object>()));
                }

                if (!string.IsNullOrEmpty(search))
                {
                    // The two LIKE tests are or-ed inside parentheses, so the "and" that joins
                    // them to the body filter applies to the whole text test.
                    conditions.Add($" ( {helper.AddLikeParameters("wo.Code", search)} or {helper.AddLikeParameters("wo.Title", search)} ) ");
                }

                // Example: search "pump" with bodies A and B gives select wo.Id as Id, 'WorkOrder'
                // as ObjectType from WorkOrder wo where wo.RefBody in (two placeholders) and (
                // Code like … or Title like … ) order by wo.Code. With no bodies and no text the
                // where clause is dropped and every work order is listed.
                if (conditions.Any())
                {
                    query += " where " + string.Join(" and ", conditions);
                }

                query += " order by wo.Code ";
                // Only running the query needs the lock; the text and parameters were built
                // outside it.
                lock (locker)
                {
                    return (IList<ObjectId>)Database.Query<ObjectId>(query, helper.Parameters);
                }
            });
        }

        /// <summary>
        /// Loads the work report with all its children, or null.
        /// </summary>
        public async Task<WorkReport> GetWorkReportWithChilds(string id)
        {
            return await Task.Run(() =>
            {
                lock (locker)
                {
                    // A missing report returns null before any child table is read.
                    WorkReport workReport = Database.Table<WorkReport>().FirstOrDefault(x => x.Id == id);
                    if (workReport == null)
                    {
                        return null;
                    }

                    workReport.FromDB(cultureAndGlobalizationService);
                    // Each child table is read through its RefWR column, one query per table. All
                    // of them run inside the one lock, so no other locked access runs between
                    // these reads.
                    workReport.NewParts = Database.Table<WRNewPart>().Where(x => x.RefWR == id).ToList();
                    workReport.Files = Database.Table<WRFile>().Where(x => x.RefWR == id).ToList();
                    workReport.Meters = Database.Table<WRMeter>().Where(x => x.RefWR == id).ToList();
                    workReport.JobTasks = Database.Table<WRJobTask>().Where(x => x.RefWR == id).ToList();
                    foreach (WRJobTask job in workReport.JobTasks)
                    {
                        string jobId = job.Id;
                        // Tasks are matched on both the report and the job id, so tasks of a job
                        // with the same id under another report are not picked up.
                        job.Tasks = Database.Table<WRJobTaskTask>().Where(x => x.RefWR == id && x.JobId == jobId).ToList();
                        foreach (WRJobTaskTask task in job.Tasks)
                        {
                            task.FromDB(cultureAndGlobalizationService);
                        }
                    }

                    workReport.Tasks = Database.Table<WRTask>().Where(x => x.RefWR == id).ToList();
                    workReport.Parts = Database.Table<WRPart>().Where(x => x.RefWR == id).ToList();
                    workReport.NewTechnicians = Database.Table<WRNewTechnician>().Where(x => x.RefWR == id).ToList();
                    workReport.Technicians = Database.Table<WRTechnician>().Where(x => x.RefWR == id).ToList();
                    // FromDB is called on the report, the job tasks' tasks, the meters and the
                    // files. New parts, tasks, parts and technicians are returned as read.
                    foreach (WRMeter meter in workReport.Meters)
                    {
                        meter.FromDB(cultureAndGlobalizationService);
                    }

                    foreach (WRFile file in workReport.Files)
                    {
                        file.FromDB(cultureAndGlobalizationService);
                    }

                    return workReport;
                }
            });
        }

        /// <summary>
        /// Stores one back-office work order with its children and its report.
        /// </summary>
        public async Task SaveBackOfficeWorkOrder(WorkOrder workOrder)
        {
            // Checked here because, once wrapped, a null would reach the list save as an element
            // rather than as the argument.
            if (workOrder == null) throw new ArgumentNullException(nameof(workOrder));
            // Single and bulk saves share one path through SaveBackOfficeWorkOrders.
            await SaveBackOfficeWorkOrders(new List<WorkOrder> { workOrder });
        }

        /// <summary>
        /// Stores back-office work requests with their files and recipients, each child linked to
        /// its request first; existing rows with the same key are replaced.
        /// </summary>
        public async Task SaveBackOfficeWorkRequests(IList<BackOfficeWorkRequest> workRequests)
        {
            if (workRequests == null) throw new ArgumentNullException(nameof(workRequests));
            await Task.Run(() =>
            {
                // Linking happens before the lock because it only touches objects in memory. It
                // changes the caller's requests: null Files or Recipients become empty lists, so
                // the SelectMany calls below never meet a null.
                foreach (BackOfficeWorkRequest workRequest in workRequests)
                {
                    workRequest.Files = workRequest.Files ?? new List<WReqBackOfficeFiles>();
                    foreach (WReqBackOfficeFiles file in workRequest.Files)
                        file.RefWReq = workRequest.Id;
                    workRequest.Recipients = workRequest.Recipients ?? new List<WRNewWorkRequestRecipient>();
                    foreach (WRNewWorkRequestRecipient recipient in workRequest.Recipients)
                        recipient.RefWR = workRequest.Id;
                }

                lock (locker)
                {
                    // Requests are written first, then files, then recipients. Rows are only
                    // inserted or replaced, so child rows that the new lists no longer contain
                    // stay in their tables.
                    Database.InsertAll(workRequests, "or replace", true);
                    Database.InsertAll(workRequests.SelectMany(x => x.Files), "or replace", true);
                    Database.InsertAll(workRequests.SelectMany(x => x.Recipients), "or replace", true);
                }
            });
        }

        /// <summary>
        /// Query of the ids of the work requests created on the device that match the filters; the
        /// search text is looked for in title, description, asset and type.
        /// </summary>
        private string GetWorkRequestIdsQuery(string searchText, string refRequester, bool inError, bool toSend, bool withFile, ISqlQueryHelper helper)
        {
            // The left joins keep requests that have no type or asset. For such rows the wt and
            // boasset columns are null, and their LIKE tests simply fail.
            string query = $" select workRequest.Id as Id, '{appWorkRequestTableName}' as ObjectType, workRequest.CreationDateUtc as WRCreationDateUtc "
                           + $" from {appWorkRequestTableName} workRequest "
                           + " left join WorkType wt on workRequest.RefType = wt.Id "
                           + $" left join {backOfficeAssetName} boasset on workRequest.AssetId = boasset.Id ";
            var conditions = new List<string>();
            // Requester is bound as a parameter. The flag filters are fixed SQL text and are added
            // only when true, so false means no filter, not HasSyncError = 0.
            if (!string.IsNullOrEmpty(refRequester))
                conditions.Add(helper.AddParameter(" workRequest.RefRequester = {0} ", refRequester));
            if (inError)
                conditions.Add(" workRequest.HasSyncError = 1 ");
            if (toSend)
                conditions.Add(" workRequest.SyncWanted = 1 ");
            // Counts the request's rows in WReqFile, the device files table that
            // LoadWorkRequestChilds reads into ForeignFiles.
            if (withFile)
                conditions.Add(" (select count(wrf.Id) from WReqFile wrf where wrf.RefWReq = workRequest.Id) > 0 ");
            if (!string.IsNullOrEmpty(searchText))
            {
                // Example: text "leak" with inError set gives where workRequest.HasSyncError = 1
                // and ( Title like … or Description like … or … or wt.Value like … ), six tests on
                // one value.
                var textConditions = new List<string>
                {
                    helper.AddLikeParameters("workRequest.Title", searchText),
                    helper.AddLikeParameters("workRequest.Description", searchText),
                    helper.AddLikeParameters("workRequest.AssetCode", searchText),
                    helper.AddLikeParameters("boasset.Code", searchText),
                    helper.AddLikeParameters("boasset.Designation", searchText),
                    helper.AddLikeParameters("wt.Value", searchText)
                };
                conditions.Add($" ( {string.Join(" or ", textConditions)} ) ");
            }

            if (conditions.Any())
                query += " where " + string.Join(" and ", conditions);
            return query;
        }

        /// <summary>
        /// Query of the ids of the back-office work requests that match the filters, with the same
        /// columns as GetWorkRequestIdsQuery so that both can be joined by a union.
        /// </summary>
        private string GetBOWorkRequestIdsQuery(string searchText, string refRequester, bool withFile, ISqlQueryHelper helper)
        {
            // Same shape as the device query, but on BackOfficeWorkRequest. It has no error or
            // send filters, and its search covers Code and StateLabel instead of Description.
            string query = $" select workRequest.Id as Id, '{backOfficeWorkRequestTableName}' as ObjectType, workRequest.CreationDateUtc as WRCreationDateUtc "
                           + $" from {backOfficeWorkRequestTableName} workRequest "
                           + " left join WorkType wt on workRequest.RefType = wt.Id "
                           + $" left join {backOfficeAssetName} boasset on workRequest.AssetId = boasset.Id ";
            var conditions = new List<string>();
            if (!string.IsNullOrEmpty(refRequester))
                conditions.Add(helper.AddParameter(" workRequest.RefRequester = {0} ", refRequester));
            if (withFile)
                conditions.Add(" (select count(wrf.Id) from WReqBackOfficeFiles wrf where wrf.RefWReq = workRequest.Id) > 0 ");
            if (!string.IsNullOrEmpty(searchText))
            {
                var textConditions = new List<string>
                {
                    helper.AddLikeParameters("workRequest.Code", searchText),
                    helper.AddLikeParameters("workRequest.Title", searchText),
                    helper.AddLikeParameters("workRequest.AssetCode", searchText),
                    helper.AddLikeParameters("workRequest.StateLabel", searchText),
                    helper.AddLikeParameters("boasset.Code", searchText),
                    helper.AddLikeParameters("boasset.Designation", searchText),
                    helper.AddLikeParameters("wt.Value", searchText)
                };
                conditions.Add($" ( {string.Join(" or ", textConditions)} ) ");
            }

            if (conditions.Any())
                query += " where " + string.Join(" and ", conditions);
            return query;
        }

        /// <summary>
        /// Fills the files and recipients of a device work request and restores its dates; the
        /// caller holds the lock.
        /// </summary>
        private void LoadWorkRequestChilds(AppWorkRequest workRequest)
        {
            string id = workRequest.Id;
            workRequest.FromDB(cultureAndGlobalizationService);
            // ForeignFiles come from WReqFile, while recipients share WRNewWorkRequestRecipient
            // with back-office requests and are matched on RefWR.
            workRequest.ForeignFiles = Database.Table<WReqFile>().Where(x => x.RefWReq == id).ToList();
            workRequest.Recipients = Database.Table<WRNewWorkRequestRecipient>().Where(x => x.RefWR == id).ToList();
        }
    }
}
