/*
 * Loads work orders from SQLite together with their photo, part and technician child rows, saves a
 * work order with its children, builds an id-listing SQL query, and deletes a back-office work
 * order. Every read and write runs on a thread-pool task while holding the shared locker, so
 * database access from these methods is serialized. The two bulk loaders do a merge join: work
 * orders are walked in Id order while one enumerator per child table, ordered by RefWO, advances
 * alongside, so each child table is read in a single pass. Saving stamps each child's RefWO with
 * the work order's Id, which is the link the loaders follow back.
 */
using DMA.Common.ModelsAbstractClass;
using CyveRo.Mobile.Core.Exceptions;
using CyveRo.Mobile.Core.Helpers;
using CyveRo.Mobile.Core.Interfaces;
using CyveRo.Mobile.Core.Models;
using PasswordHelper;
using MvvmCross;
using MvvmCross.Logging;
using SQLite;
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;

namespace CyveRo.Mobile.Core.DL
{
    public partial class CyveRoMobileDatabase : IDBService
    {
        public async Task<IList<AppWorkOrder>> GetAppWorkOrdersWithChilds()
        {
            return await Task.Run(() =>
            {
                lock (locker)
                {
                    var sw = new Stopwatch();

                    sw.Start();

                    // Ordering by Id matters because the child cursors below are ordered by RefWO,
                    // and each child loop only takes rows whose RefWO equals the current Id.
                    var appWorkOrders = Database.Table<AppWorkOrder>().OrderBy(x => x.Id);
                    IList<AppWorkOrder> result = new List<AppWorkOrder>();

                    var dbPhotos = Database.Table<AppWOFile>().OrderBy(x => x.RefWO).GetEnumerator();
                    var dbParts = Database.Table<AppWOPart>().OrderBy(x => x.RefWO).GetEnumerator();
                    var dbTechnicians = Database.Table<AppWOTechnician>().OrderBy(x => x.RefWO).GetEnumerator();
                    // Priming each cursor puts its first row in Current before the loop; the child
                    // loops treat a null Current as the end of that table.
                    dbPhotos.MoveNext();
                    dbParts.MoveNext();
                    dbTechnicians.MoveNext();

                    foreach (var appWorkOrder in appWorkOrders)
                    {
                        appWorkOrder.FromDB(cultureAndGlobalizationService);
                        // An existing list is kept and appended to; otherwise an empty one is
                        // created, so callers get non-null collections even for work orders
                        // without children.
                        appWorkOrder.Photos = appWorkOrder.Photos ?? new List<AppWOFile>();
                        SkipUnmatchedChildren(dbPhotos, x => x.RefWO, appWorkOrder.Id);
                        // Example: work orders A and B, photos with RefWO A, A, B. For A this loop
                        // adds two photos and stops on the B row, which stays in Current and is
                        // picked up on the next iteration.
                        while (dbPhotos.Current != null && dbPhotos.Current.RefWO == appWorkOrder.Id)
                        {
                            appWorkOrder.Photos.Add(dbPhotos.Current);
                            dbPhotos.MoveNext();
                        }

                        appWorkOrder.Parts = appWorkOrder.Parts ?? new List<AppWOPart>();
                        SkipUnmatchedChildren(dbParts, x => x.RefWO, appWorkOrder.Id);
                        while (dbParts.Current != null && dbParts.Current.RefWO == appWorkOrder.Id)
                        {
                            appWorkOrder.Parts.Add(dbParts.Current);
                            dbParts.MoveNext();
                        }

                        appWorkOrder.Technicians = appWorkOrder.Technicians ?? new List<AppWOTechnician>();
                        SkipUnmatchedChildren(dbTechnicians, x => x.RefWO, appWorkOrder.Id);
                        while (dbTechnicians.Current != null && dbTechnicians.Current.RefWO == appWorkOrder.Id)
                        {
                            appWorkOrder.Technicians.Add(dbTechnicians.Current);
                            dbTechnicians.MoveNext();
                        }

                        result.Add(appWorkOrder);
                    }

                    sw.Stop();
                    // Elapsed time covers the whole load, children included, and is only traced.
                    mvxLog.Trace("To load = {0} sec", sw.Elapsed.TotalSeconds);
                    return result;
                }
            });
        }

        public async Task<IList<AppWorkOrder>> GetAppWorkOrdersWithChildsWhere(System.Linq.Expressions.Expression<Func<AppWorkOrder, bool>> whereClause)
        {
            return await Task.Run(() =>
            {
                lock (locker)
                {
                    // The query is materialized so its count and its ids can be used to restrict
                    // the child queries.
                    var appWorkOrders = Database.Table<AppWorkOrder>().Where(whereClause).OrderBy(x => x.Id).ToList();

                    if (appWorkOrders.Count > 0)
                    {
                        List<string> workOrdersId = appWorkOrders.Select(x => x.Id).ToList();
                        IList<AppWorkOrder> result = new List<AppWorkOrder>();

                        // Restricting children to the matched ids means every child row belongs to
                        // a loaded work order, so the cursors advance in step with the work orders
                        // without any skipping step.
                        var dbPhotos = Database.Table<AppWOFile>().Where(x => workOrdersId.Contains(x.RefWO)).OrderBy(x => x.RefWO).GetEnumerator();
                        var dbParts = Database.Table<AppWOPart>().Where(x => workOrdersId.Contains(x.RefWO)).OrderBy(x => x.RefWO).GetEnumerator();
                        var dbTechnicians = Database.Table<AppWOTechnician>().Where(x => workOrdersId.Contains(x.RefWO)).OrderBy(x => x.RefWO).GetEnumerator();

                        dbPhotos.MoveNext();
                        dbParts.MoveNext();
                        dbTechnicians.MoveNext();

                        foreach (var appWorkOrder in appWorkOrders)
                        {
                            appWorkOrder.FromDB(cultureAndGlobalizationService);

                            appWorkOrder.Parts = appWorkOrder.Parts ?? new List<AppWOPart>();
                            while (dbParts.Current != null && dbParts.Current.RefWO == appWorkOrder.Id)
                            {
                                appWorkOrder.Parts.Add(dbParts.Current);
                                dbParts.MoveNext();
                            }

                            appWorkOrder.Photos = appWorkOrder.Photos ?? new List<AppWOFile>();
                            while (dbPhotos.Current != null && dbPhotos.Current.RefWO == appWorkOrder.Id)
                            {
                                appWorkOrder.Photos.Add(dbPhotos.Current);
                                dbPhotos.MoveNext();
                            }

                            appWorkOrder.Technicians = appWorkOrder.Technicians ?? new List<AppWOTechnician>();
                            while (dbTechnicians.Current != null && dbTechnicians.Current.RefWO == appWorkOrder.Id)
                            {
                                appWorkOrder.Technicians.Add(dbTechnicians.Current);
                                dbTechnicians.MoveNext();
                            }

                            result.Add(appWorkOrder);
                        }

                        // The result was created as a List, so this cast hands back the same list.
                        return result as List<AppWorkOrder>;
                    }

                    // With no matching work orders the child tables are not queried at all.
                    return new List<AppWorkOrder>();
                }
            });
        }

        public async Task<AppWorkOrder> GetAppWorkOrderWithChilds(string id)
        {
            // The id is checked before any task is started, so a null or empty id throws to the
            // caller directly.
            if (string.IsNullOrEmpty(id)) throw new ArgumentNullException(nameof(id));

            return await Task.Run(() =>
            {
                lock (locker)
                {
                    var sw = new Stopwatch();

                    sw.Start();
                    var appWorkOrder = Database.Table<AppWorkOrder>().FirstOrDefault(x => x.Id == id);

                    // An unknown id yields null, and no child tables are queried.
                    if (appWorkOrder == null) return null;

                    appWorkOrder.FromDB(cultureAndGlobalizationService);

                    // Here each child list is replaced by a direct query on RefWO rather than
                    // appended to, so any lists already on the object are discarded.
                    appWorkOrder.Photos = Database.Table<AppWOFile>().Where(x => x.RefWO == id).ToList();
                    appWorkOrder.Parts = Database.Table<AppWOPart>().Where(x => x.RefWO == id).ToList();
                    appWorkOrder.Technicians = Database.Table<AppWOTechnician>().Where(x => x.RefWO == id).ToList();

                    sw.Stop();
                    mvxLog.Trace("To load one  = {0} sec", sw.Elapsed.TotalSeconds);
                    return appWorkOrder;
                }
            });
        }

        #region Write
        public async Task SaveAppWorkOrder(AppWorkOrder wo)
        {
            // A null work order is ignored without error.
            if (wo == null) return;

            // Only a non-empty, whitespace-only Code is normalized: "   " becomes "", while null
            // and ordinary codes are left unchanged.
            if (wo.Code != null && !wo.Code.Equals(string.Empty) && string.IsNullOrWhiteSpace(wo.Code)) wo.Code = string.Empty;

            if (wo.AssetCode != null && wo.AssetCode.IsTrimmable()) wo.AssetCode = wo.AssetCode.Trim();

            await Task.Run(() =>
            {
                // Each child gets RefWO set to the work order's Id before insertion, so the
                // loaders in this class attach it back to this work order.
                if (wo.Parts != null)
                {
                    foreach (var part in wo.Parts)
                    {
                        part.RefWO = wo.Id;
                    }
                }

                if (wo.Photos != null)
                {
                    foreach (var photo in wo.Photos)
                    {
                        photo.RefWO = wo.Id;
                    }
                }

                if (wo.Technicians != null)
                {
                    foreach (var technician in wo.Technicians)
                    {
                        technician.RefWO = wo.Id;
                    }
                }

                // hasToCommit records whether this call opened the transaction; only then does it
                // commit or roll back, so a transaction already opened by a caller is left for
                // that caller to finish.
                bool hasToCommit = false;
                lock (locker)
                {
                    if (!Database.IsInTransaction)
                    {
                        Database.BeginTransaction();
                        hasToCommit = true;
                    }

                    try
                    {
                    // The work order row is inserted, or replaced when its primary key already
                    // exists.
                    Database.InsertOrReplace(wo);

                    // Children are upserted the same way; rows missing from the lists are not
                    // deleted by this method.
                    if (wo.Photos != null) Database.InsertAll(wo.Photos, "or replace", true);
                    if (wo.Parts != null) Database.InsertAll(wo.Parts, "or replace", true);
                    if (wo.Technicians != null) Database.InsertAll(wo.Technicians, "or replace", true);
                    }
                    catch
                    {
                        // The rollback happens only for a transaction this call began, and the
                        // rethrow passes the original exception on.
                        if (hasToCommit) Database.Rollback();
                        throw;
                    }

                    if (hasToCommit) Database.Commit();
                }
            });
        }
        #endregion

        #region Generate Queries

        private string GetAppWorkOrdersIdQuery(

                    bool modified,
                    bool toSync,
                    bool inError,
                    bool withFile,
                    string searchText,
                    ISqlQueryHelper helper)
        {
            // With withFile set this table contributes no query, signalled by an empty string.
            if (withFile) return string.Empty;

            // ObjectType is the table name as a literal column; Priority falls back to 4 when no
            // WorkPriority row joins. The left joins keep work orders that lack a state, type,
            // priority or asset.
            string query = $" select awo.Id as Id, '{appWorkOrderTableName}' as ObjectType, awo.BeginDateUtc,  coalesce(wp.PriorityColor, 4) as Priority " +
                $" from {appWorkOrderTableName} awo " +
                $" left join WorkState ws on ws.Id =  awo.RefState " +
                $" left join WorkType wt on wt.Id =  awo.RefType " +
                $" left join WorkPriority wp on wp.Id =  awo.RefPriority " +
                $" left join BackOfficeAsset aAsset on awo.AssetId = aAsset.Id ";

            // A where clause is appended only when at least one flag is set or search text is
            // given; otherwise every work order is listed.
            if (modified || toSync || inError || !string.IsNullOrEmpty(searchText))
            {
                List<string> conditions = new List<string>();
                if (modified) conditions.Add(" awo.SyncWanted = 0 ");
                if (toSync) conditions.Add(" awo.SyncWanted = 1 ");
                // Flag conditions are combined with and, so each set flag narrows the result
                // further.
                if (inError) conditions.Add(" awo.HasSyncError = 1 ");

                if (!string.IsNullOrEmpty(searchText))
                {
                    List<string> textSearchConditions = new List<string>();
                    // The fragments from the helper are joined with or, so a match in any one of
                    // the seven columns is enough; e.g. toSync with text "pump" gives SyncWanted =
                    // 1 and ( seven like conditions joined by or ).
                    textSearchConditions.Add(helper.AddLikeParameters("awo.Code", searchText));
                    textSearchConditions.Add(helper.AddLikeParameters("awo.Title", searchText));
                    textSearchConditions.Add(helper.AddLikeParameters("awo.AssetCode", searchText));
                    textSearchConditions.Add(helper.AddLikeParameters("ws.Value", searchText));
                    textSearchConditions.Add(helper.AddLikeParameters("wt.Value", searchText));
                    textSearchConditions.Add(helper.AddLikeParameters("aAsset.Code", searchText));
                    textSearchConditions.Add(helper.AddLikeParameters("aAsset.Designation", searchText));
                    string textSearchConditionsString = string.Join(" or ", textSearchConditions);
                    conditions.Add($" ( {textSearchConditionsString} ) ");
                }


                string wholeConditions = string.Join(" and ", conditions);
                query += " where " + wholeConditions;
            }

            return query;
        }

        #endregion Generate Queries

        #region Delete

        public async Task DeleteBackOfficeWorkOrder(string workOrderId)
        {
            if (string.IsNullOrEmpty(workOrderId)) throw new ArgumentNullException(nameof(workOrderId));

            // The single id is wrapped in a one-element list and passed to the batch delete, after
            // being checked for null or empty.
            await DeleteBackOfficeWorkOrders(new List<string> { workOrderId });
        }

        #endregion
    }
}
