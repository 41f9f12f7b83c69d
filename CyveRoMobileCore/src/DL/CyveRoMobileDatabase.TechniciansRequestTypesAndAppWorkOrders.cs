/*
 * Reads, saves and deletes back-office technicians and working request types with their body rows,
 * and app work orders with their parts, files and technicians, on one shared SQLite connection.
 * Every database call runs under the same locker object, and most run inside Task.Run so the
 * blocking sqlite-net work leaves the calling thread. Loading all parents with children is an
 * ordered merge: parents sorted by Id and children sorted by parent reference are walked once
 * together, with no query per parent. Saving stamps each child with its parent Id before
 * inserting, and deletions remove child rows before parent rows.
 */
using CyveRo.Mobile.Core.Interfaces;
using CyveRo.Mobile.Core.Models;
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
        public async Task<IList<BackOfficeTechnician>> GetTechniciansWithChilds()
        {
            return await Task.Run(() =>
            {
                // The lock serialises use of the shared connection with every other method here,
                // so the two table reads below see a consistent state.
                lock (locker)
                {
                    var technicians = Database.Table<BackOfficeTechnician>().OrderBy(x => x.Id).ToList();

                    // With no technicians there is nothing to attach to, so the body table is not
                    // read at all.
                    if (technicians.Count > 0)
                    {
                        // TableQuery enumerates a materialised result, so once it runs past the
                        // last body, Current is null; the while loop below relies on that to stop.
                        var bodiesEnumerator = Database.Table<BackOfficeTechnicianBody>().OrderBy(x => x.RefTechnician).GetEnumerator();
                        // The merge below relies on both sequences sorted by technician id; a body
                        // whose RefTechnician matches no technician is skipped.
                        bodiesEnumerator.MoveNext();

                        foreach (var tech in technicians)
                        {
                            // Bodies already on the object are kept, and new matches are appended
                            // after them.
                            tech.Bodies = tech.Bodies ?? new List<BackOfficeTechnicianBody>();
                            SkipUnmatchedChildren(bodiesEnumerator, x => x.RefTechnician, tech.Id);
                            // Consumes the run of consecutive bodies for this technician. Because
                            // both lists are sorted, the bodies for ids A, A, B end up as two on A
                            // and one on B.
                            while (bodiesEnumerator.Current != null && bodiesEnumerator.Current.RefTechnician == tech.Id)
                            {
                                tech.Bodies.Add(bodiesEnumerator.Current);
                                bodiesEnumerator.MoveNext();
                            }
                        }
                    }

                    return technicians;
                }
            });
        }

        public async Task<BackOfficeTechnician> GetTechnicianWithChilds(string id)
        {
            // An empty id is rejected as well as null, both with ArgumentNullException.
            if (string.IsNullOrEmpty(id))
                throw new ArgumentNullException(nameof(id));

            return await Task.Run(() =>
            {
                lock (locker)
                {
                    try
                    {
                        // In sqlite-net, Get throws InvalidOperationException when no row has this
                        // primary key; the catch below turns that into a null result.
                        var tech = Database.Get<BackOfficeTechnician>(id);
                        if (tech != null)
                        {
                            // Unlike the bulk loader, this replaces any Bodies list already on the
                            // object with a fresh query result.
                            tech.Bodies = Database.Table<BackOfficeTechnicianBody>().Where(x => x.RefTechnician == id)?.ToList() ?? new List<BackOfficeTechnicianBody>();
                        }
                        return tech;
                    }
                    catch (InvalidOperationException)
                    {
                        return null;
                    }
                }
            });
        }

        public async Task SaveTechniciansAsync(IList<BackOfficeTechnician> technicians)
        {
            if (technicians == null)
                throw new ArgumentNullException(nameof(technicians));

            var bodies = new List<BackOfficeTechnicianBody>();
            // Child rows are prepared outside the lock: each body is stamped with its parent's Id,
            // so callers need not set RefTechnician themselves.
            foreach (var technician in technicians)
            {
                if (technician.Bodies != null)
                {
                    foreach (var body in technician.Bodies)
                        body.RefTechnician = technician.Id;

                    bodies.AddRange(technician.Bodies);
                }
            }

            await Task.Run(() =>
            {
                lock (locker)
                {
                    // InsertAll with "or replace" upserts by primary key inside its own
                    // transaction. Parents and bodies are therefore committed in two separate
                    // transactions, and existing body rows not in the new list are left in place.
                    Database.InsertAll(technicians, "or replace", true);
                    Database.InsertAll(bodies, "or replace", true);
                }
            });
        }

        public async Task DeleteAllWorkingRequestTypesAsync()
        {
            await Task.Run(() =>
            {
                lock (locker)
                {
                    // Bodies are deleted before types inside one transaction, so an error leaves
                    // both tables unchanged.
                    Database.RunInTransaction(() =>
                    {
                        Database.DeleteAll<BackOfficeWorkingRequestTypeBody>();
                        Database.DeleteAll<BackOfficeWorkingRequestType>();
                    });
                }
            });
        }

        public async Task DeleteWorkingRequestTypesAsync(IList<string> workingRequestTypesIds)
        {
            // A null or empty id list is a no-op, not an error.
            if (workingRequestTypesIds == null || workingRequestTypesIds.Count == 0)
                return;

            await Task.Run(() =>
            {
                lock (locker)
                {
                    Database.RunInTransaction(() =>
                    {
                        var totalToDelete = workingRequestTypesIds.Count;

                        // Deletes the ids in pages so each IN list holds at most pageSize values.
                        // For example, with a pageSize of 500 and 1200 ids, the pages are 0, 1 and
                        // 2, with sizes 500, 500 and 200.
                        for (var pageIdx = 0; pageIdx * pageSize < totalToDelete; pageIdx++)
                        {
                            var curPageSize = Math.Min(pageSize, totalToDelete - pageIdx * pageSize);
                            var currentIds = workingRequestTypesIds.Skip(pageIdx * pageSize).Take(curPageSize);
                            // The Contains over the page is translated into an IN condition.
                            // Bodies are removed before their parent types, matching the
                            // delete-all method.
                            Database.Table<BackOfficeWorkingRequestTypeBody>().Delete(x => currentIds.Contains(x.RefWorkingRequestType));
                            Database.Table<BackOfficeWorkingRequestType>().Delete(x => currentIds.Contains(x.Id));
                        }
                    });
                }
            });
        }

        /// <summary>
        /// Returns the first type whose code matches without regard to case, optionally limited to
        /// types linked to refBody; an empty code gives null without touching the database.
        /// </summary>
        public async Task<BackOfficeWorkingRequestType> GetWorkingRequestTypeLightByCode(string code, string refBody)
        {
            if (string.IsNullOrEmpty(code))
                return null;

            return await Task.Run(() =>
            {
                // refBody always takes slot ?1 and the code slot ?2, even when the join is left
                // out. The numbered placeholders keep ?2 bound to the code whether or not ?1
                // appears in the text.
                var paramList = new List<string> { refBody ?? string.Empty };
                var query = $" select WorkingRequestType.*  from {backOfficeWorkingRequestTypeName} WorkingRequestType  ";
                if (!string.IsNullOrEmpty(refBody))
                    query += $" join {backOfficeWorkingRequestTypeBodyName} body on WorkingRequestType.Id = body.RefWorkingRequestType and body.RefBody = ?1 ";

                paramList.Add(code);
                // upper() on both sides makes the code comparison case-insensitive for ASCII
                // letters.
                query += $" where upper(WorkingRequestType.Code) = upper(?2)  ";
                // The query text is built before the lock; only the database call needs it.
                lock (locker)
                {
                    try
                    {
                        return Database.FindWithQuery<BackOfficeWorkingRequestType>(query, paramList.ToArray());
                    }
                    catch (Exception e)
                    {
                        mvxLog.Trace(e.Message);
                        mvxLog.Trace(e.StackTrace);
                        throw;
                    }
                }
            });
        }

        /// <summary>
        /// Returns only the ids of matching types, ordered by name without regard to case; a null
        /// or empty search and body list returns every type.
        /// </summary>
        public async Task<IList<ObjectId>> GetWorkingRequestTypesLightWhere(string search, IList<string> bodyIds)
        {
            return await Task.Run(() =>
            {
                var helper = sqlQueryHelperFactory.CreateHelper();

                // distinct is needed because the body join can produce one row per matching body
                // for the same type.
                var query = $" select distinct WorkingRequestType.Id from {backOfficeWorkingRequestTypeName} WorkingRequestType  ";
                var queryWhere = new List<string>();

                if (bodyIds != null &&
                    bodyIds.Count > 0)
                {
                    // Several body ids become an IN condition in the WHERE clause, while a single
                    // id goes straight into the join condition.
                    if (bodyIds.Count > 1)
                    {
                        var bodyList = helper.AddInParameters(bodyIds.Cast<object>());
                        query += $" join {backOfficeWorkingRequestTypeBodyName} body " +
                                    $" on WorkingRequestType.Id = body.RefWorkingRequestType ";
                        queryWhere.Add($" body.RefBody in {bodyList} ");
                    }
                    else
                    {
                        // The doubled braces leave a literal {0} in the text, which the helper's
                        // AddParameter receives together with the body id.
                        query += helper.AddParameter($" join {backOfficeWorkingRequestTypeBodyName} body on WorkingRequestType.Id = body.RefWorkingRequestType and body.RefBody = {{0}} ", bodyIds[0]);
                    }
                }

                if (!string.IsNullOrEmpty(search))
                {
                    // The search text is matched against both code and name, with or inside
                    // parentheses so it combines correctly with the body IN condition through and.
                    var searchQuery = $"( " +
                                       helper.AddLikeParameters("WorkingRequestType.Code", search) +
                                       $" or " +
                                       helper.AddLikeParameters("WorkingRequestType.Name", search) +
                                       $" ) ";

                    queryWhere.Add(searchQuery);
                }

                if (queryWhere.Count > 0)
                {
                    query += $" where " + string.Join(" and ", queryWhere);
                }

                query += $" order by upper(WorkingRequestType.Name) ";


                lock (locker)
                {
                    try
                    {
                        return Database.Query<ObjectId>(query, helper.Parameters.ToArray());
                    }
                    catch (Exception e)
                    {
                        mvxLog.Trace(e.Message);
                        throw;
                    }
                }
            });
        }

        /// <summary>
        /// Same loading scheme as the technician list. Bodies already present on each type are kept
        /// and added to.
        /// </summary>
        public async Task<IList<BackOfficeWorkingRequestType>> GetWorkingRequestTypesWithChilds()
        {
            return await Task.Run(() =>
            {
                lock (locker)
                {
                    // Same ordered merge as for technicians: types by Id and bodies by
                    // RefWorkingRequestType must sort in step; bodies with no type are skipped.
                    var WorkingRequestTypes = Database.Table<BackOfficeWorkingRequestType>().OrderBy(x => x.Id).ToList();

                    if (WorkingRequestTypes.Count > 0)
                    {
                        var bodiesEnumerator = Database.Table<BackOfficeWorkingRequestTypeBody>().OrderBy(x => x.RefWorkingRequestType).GetEnumerator();
                        bodiesEnumerator.MoveNext();

                        foreach (var WorkingRequestType in WorkingRequestTypes)
                        {
                            WorkingRequestType.Bodies = WorkingRequestType.Bodies ?? new List<BackOfficeWorkingRequestTypeBody>();
                            SkipUnmatchedChildren(bodiesEnumerator, x => x.RefWorkingRequestType, WorkingRequestType.Id);
                            while (bodiesEnumerator.Current != null && bodiesEnumerator.Current.RefWorkingRequestType == WorkingRequestType.Id)
                            {
                                WorkingRequestType.Bodies.Add(bodiesEnumerator.Current);
                                bodiesEnumerator.MoveNext();
                            }
                        }
                    }

                    return WorkingRequestTypes;
                }
            });
        }

        /// <summary>
        /// Not-found handling and the replacement of Bodies match GetTechnicianWithChilds.
        /// </summary>
        public async Task<BackOfficeWorkingRequestType> GetWorkingRequestTypeWithChilds(string id)
        {
            if (string.IsNullOrEmpty(id))
                throw new ArgumentNullException(nameof(id));

            return await Task.Run(() =>
            {
                lock (locker)
                {
                    try
                    {
                        var workingRequestType = Database.Get<BackOfficeWorkingRequestType>(id);
                        if (workingRequestType != null)
                        {
                            workingRequestType.Bodies = Database.Table<BackOfficeWorkingRequestTypeBody>().Where(x => x.RefWorkingRequestType == id)?.ToList() ?? new List<BackOfficeWorkingRequestTypeBody>();
                        }
                        return workingRequestType;
                    }
                    catch (InvalidOperationException)
                    {
                        return null;
                    }
                }
            });
        }

        /// <summary>
        /// Mirrors SaveTechniciansAsync: bodies are stamped with RefWorkingRequestType, then
        /// parents and bodies are upserted in two InsertAll calls.
        /// </summary>
        public async Task SaveWorkingRequestTypesAsync(IList<BackOfficeWorkingRequestType> workingRequestTypes)
        {
            if (workingRequestTypes == null)
                throw new ArgumentNullException(nameof(workingRequestTypes));

            var bodies = new List<BackOfficeWorkingRequestTypeBody>();
            foreach (var WorkingRequestType in workingRequestTypes)
            {
                if (WorkingRequestType.Bodies != null)
                {
                    foreach (var body in WorkingRequestType.Bodies)
                        body.RefWorkingRequestType = WorkingRequestType.Id;

                    bodies.AddRange(WorkingRequestType.Bodies);
                }
            }

            await Task.Run(() =>
            {
                lock (locker)
                {
                    Database.InsertAll(workingRequestTypes, "or replace", true);
                    Database.InsertAll(bodies, "or replace", true);
                }
            });
        }

        /// <summary>
        /// Runs on the calling thread, unlike the async methods, and still takes the shared lock
        /// for the query itself.
        /// </summary>
        public IList<ObjectId> GetAllWorkOrdersId(bool myElements, bool modified, bool inError, bool toSync, bool withFile, string searchText, string userId, bool filterByDate)
        {
            // Both query builders receive the same helper, so their parameters pile up in one list
            // in the same order as the two SELECT fragments joined below.
            var helper = sqlQueryHelperFactory.CreateHelper();

            var appWoQuery = GetAppWorkOrdersIdQuery(modified, toSync, inError, withFile, searchText, helper);
            var backOfficeWoQuery = GetBackOfficeWorkOrdersIdQuery(myElements, modified, inError, toSync, withFile, searchText, userId, helper);

            var finalQuery = string.Empty;
            // Either builder may return an empty string. The UNION is used only when both produced
            // text; otherwise the non-empty one is used alone, and with neither the result is an
            // empty list.
            if (!string.IsNullOrEmpty(appWoQuery) && !string.IsNullOrEmpty(backOfficeWoQuery))
                finalQuery = appWoQuery + " union " + backOfficeWoQuery;
            else if (!string.IsNullOrEmpty(appWoQuery))
                finalQuery = appWoQuery;
            else if (!string.IsNullOrEmpty(backOfficeWoQuery))
                finalQuery = backOfficeWoQuery;

            if (string.IsNullOrEmpty(finalQuery))
                return new List<ObjectId>();

            // This ORDER BY follows the whole compound select, so BeginDateUtc, and Priority when
            // used, must be result columns of each SELECT. filterByDate drops priority from the
            // sort, leaving newest first.
            if (filterByDate)
                finalQuery += $" order By BeginDateUtc desc";
            else
                finalQuery += $" order by Priority, BeginDateUtc desc";

            try
            {
                List<ObjectId> dbRes = null;
                lock (locker)
                {
                    dbRes = Database.Query<ObjectId>(finalQuery, helper.Parameters);
                }
                return dbRes;
            }
            catch (Exception e)
            {
                mvxLog.Error($"Error on GetAllWorkOrdersId(): " + e.GetType().Name);
                mvxLog.Error(e.Message);
                throw;
            }
        }

        public int GetWorkOrderToSyncCount()
        {
            // Adds two counts: back-office work orders joined to reports with SyncWanted = 1,
            // which counts one per such report row, and app work orders with SyncWanted = 1. For
            // example, one order with two such reports plus three app orders gives 2 + 3 = 5.
            var queryText = " select " +
                                " ( select count(wo.Id) from WorkOrder wo join WorkReport wr on wo.Id = wr.RefWO " +
                                " where wr.SyncWanted = 1" +
                                " ) " +
                                " +  ( select count(awo.Id) from AppWorkOrder awo where awo.SyncWanted = 1 )  ";
            try
            {
                int count;
                lock (locker)
                {
                    count = Database.ExecuteScalar<int>(queryText);
                }
                return count;
            }
            catch (Exception e)
            {
                mvxLog.Error($"Error on GetWorkOrderToSyncCount(): " + e.GetType().Name);
                mvxLog.Error(e.Message);
                throw;
            }
        }

        /// <summary>
        /// A null or empty id is ignored rather than rejected.
        /// </summary>
        public async Task DeleteAppWorkOrder(string wOrderId)
        {
            if (string.IsNullOrEmpty(wOrderId))
                return;

            await Task.Run(() =>
            {
                lock (locker)
                {
                    var hasToCommit = false;
                    // Starts a transaction only when none is open, so this method can run inside a
                    // caller's transaction. It then neither commits nor rolls back, leaving that
                    // to the caller.
                    if (!Database.IsInTransaction)
                    {
                        Database.BeginTransaction();
                        hasToCommit = true;
                    }

                    try
                    {
                    // Child tables are cleared before the work order row itself.
                    Database.Table<AppWOPart>().Delete(x => x.RefWO == wOrderId);
                    Database.Table<AppWOFile>().Delete(x => x.RefWO == wOrderId);
                    Database.Table<AppWOTechnician>().Delete(x => x.RefWO == wOrderId);
                    Database.Table<AppWorkOrder>().Delete(x => x.Id == wOrderId);
                    }
                    catch
                    {
                        // Rolls back only the transaction this call began; a caller's transaction
                        // is left for the caller to undo.
                        if (hasToCommit) Database.Rollback();
                        throw;
                    }

                    if (hasToCommit)
                        Database.Commit();
                }
            });
        }

        public async Task DeleteAppWorkOrder(AppWorkOrder wOrder)
        {
            if (wOrder == null || string.IsNullOrEmpty(wOrder.Id))
                return;

            // The object overload only checks for a null order or empty Id, then forwards to the
            // id overload.
            await DeleteAppWorkOrder(wOrder.Id);
        }

        public WorkOrderLine GetAppWorkOrderLine(string id)
        {
            if (string.IsNullOrEmpty(id))
                throw new ArgumentNullException(nameof(id));

            // The Asset column prefers the back-office asset's "Code - Designation" and falls back
            // to the stored AssetCode. Priority carries the priority colour, and the file counters
            // and IsModified are constants for app work orders.
            var query = " select wo.Id , wo.Code, wo.Title,  " +
                            " case " +
                                " when boasset.Id is not null then boasset.Code || ' - ' || boasset.Designation " +
                                " else wo.AssetCode " +
                            " end Asset,  wo.BeginDateUtc as DueStartDateTime, " +
                            " wostate.Value as State, wotype.Value as WorkType,  " +
                            " 0 as TotalFiles, 0 as DownloadedFiles, wop.PriorityColor as Priority, " +
                            " wo.HasSyncError as IsInError, wo.SyncWanted as IsToSync, 1 as IsModified, wo.RefBody as BodyId " +
                            $" from {appWorkOrderTableName} wo " +
                            " left join WorkState wostate on wo.RefState = wostate.Id " +
                            " left join WorkType wotype on wo.RefType = wotype.Id " +
                            " left join WorkPriority wop on wo.RefPriority = wop.Id " +
                            $" left join {backOfficeAssetName} boasset on wo.AssetId = boasset.Id " +
                            " where wo.Id = ?1 " +
                            " limit 1 ";
            try
            {
                WorkOrderLine wo = null;
                lock (locker)
                {
                    wo = Database.FindWithQuery<WorkOrderLine>(query, id);
                }

                // SpecifyKind only relabels the value as UTC without shifting it, so later
                // local-time conversions treat the stored time as UTC.
                if (wo != null)
                    wo.DueStartDateTime = DateTime.SpecifyKind(wo.DueStartDateTime, DateTimeKind.Utc);
                return wo;
            }
            catch (SQLiteException e)
            {
                mvxLog.Error(e.Message);
                throw;
            }
        }

        /// <summary>
        /// Synchronous loader that attaches parts, photos and technicians to every app work order
        /// with a single ordered read per table.
        /// </summary>
        public List<AppWorkOrder> GetAppWorkOrders()
        {
            lock (locker)
            {
                // Orders are sorted by Id and each child table by RefWO. The merge below fills
                // children correctly only when all four sequences share that order.
                var appWorkOrders = Database.Table<AppWorkOrder>().OrderBy(x => x.Id);

                var tempRes = new List<AppWorkOrder>();
                var photosEnumerator = Database.Table<AppWOFile>().OrderBy(x => x.RefWO).GetEnumerator();
                var partsEnumerator = Database.Table<AppWOPart>().OrderBy(x => x.RefWO).GetEnumerator();
                var techniciansEnumerator = Database.Table<AppWOTechnician>().OrderBy(x => x.RefWO).GetEnumerator();

                // Each enumerator is moved to its first row up front. For an empty table Current
                // stays null, so the matching loops never run for that kind of child.
                photosEnumerator.MoveNext();
                partsEnumerator.MoveNext();
                techniciansEnumerator.MoveNext();

                foreach (var p in appWorkOrders)
                {
                    // FromDB runs on each order before its children are attached.
                    p.FromDB(cultureAndGlobalizationService);
                    p.Parts = p.Parts ?? new List<AppWOPart>();
                    // Unlike the other two loaders, no unmatched children are skipped here. A
                    // child list is filled only while the current RefWO equals this order's Id, so
                    // children attach only when their RefWO values are among the order ids.
                    while (partsEnumerator.Current != null &&
                        partsEnumerator.Current.RefWO == p.Id)
                    {
                        p.Parts.Add(partsEnumerator.Current);
                        partsEnumerator.MoveNext();
                    }

                    p.Photos = p.Photos ?? new List<AppWOFile>();
                    while (photosEnumerator.Current != null &&
                        photosEnumerator.Current.RefWO == p.Id)
                    {
                        p.Photos.Add(photosEnumerator.Current);
                        photosEnumerator.MoveNext();
                    }

                    p.Technicians = p.Technicians ?? new List<AppWOTechnician>();
                    while (techniciansEnumerator.Current != null &&
                        techniciansEnumerator.Current.RefWO == p.Id)
                    {
                        p.Technicians.Add(techniciansEnumerator.Current);
                        techniciansEnumerator.MoveNext();
                    }

                    tempRes.Add(p);
                }
                return tempRes;
            }
        }
    }
}
