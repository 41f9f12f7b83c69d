/*
 * Stores and reads inventory data in the local SQLite database through the shared Database
 * connection. It covers bulk upserts, id lookups for back-office inventory part lines, single-row
 * projections, cascading deletes, and loading inventories together with their parts and reports.
 * Every method here wraps its database work in lock on the shared locker. The async methods do
 * that work inside Task.Run, so it runs on the thread pool yet stays serialized with every other
 * locked call. Part lines are compared with report parts that share the same Id, and that
 * comparison decides whether a line counts as read, unread or modified.
 */
using CyveRo.Mobile.Core.Interfaces;
using CyveRo.Mobile.Core.Models;
using MvvmCross.Logging;
using SQLite;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;

namespace CyveRo.Mobile.Core.DL
{
    public partial class CyveRoMobileDatabase : IDBService
    {
        /// <summary>
        /// Inserts every item with "or replace", so a row whose primary key already exists is
        /// overwritten instead of raising a conflict. When a transaction is already open, the
        /// insert simply joins it. Otherwise RunInTransaction wraps the whole list in one
        /// transaction, so a failure part way through rolls back every row of the batch.
        /// </summary>
        public void SaveItems<T>(List<T> items) where T : class, new()
        {
            if (items == null) { throw new ArgumentNullException(nameof(items)); }

            lock (locker)
            {
                try
                {
                    if (Database.IsInTransaction)
                        _ = Database.InsertAll(items, "or replace");
                    else
                        Database.RunInTransaction(() => Database.InsertAll(items, "or replace"));
                }
                catch (Exception ex)
                {
                    throw;
                }
            }
        }

        /// <summary>
        /// Runs SaveItems on the thread pool, so the null check and any database exception surface
        /// when the returned task is awaited.
        /// </summary>
        public async Task SaveItemsAsync<T>(List<T> items) where T : class, new()
        {
            await Task.Run(() =>
            {
                SaveItems(items);
            });
        }

        /// <summary>
        /// Returns ids of back-office inventories, newest first. The WHERE clause comes from
        /// GetBackOfficeInventoriesIdQuery and depends on the error, sync and search filters.
        /// </summary>
        public IList<ObjectId> GetAllBackOfficeInventoriesId(bool inError, bool toSync, string searchText)
        {
            var query = GetBackOfficeInventoriesIdQuery(inError, toSync, searchText);

            // An empty query means the filters select nothing, so the method returns an empty list
            // without touching the database.
            if (string.IsNullOrEmpty(query)) return new List<ObjectId>();

            query += " order By CreationDateUtc desc";

            try
            {
                List<ObjectId> results = null;

                lock (locker)
                {
                    // The search text is wrapped as a contains pattern. A null searchText
                    // concatenates as empty and gives "%%".
                    results = Database.Query<ObjectId>(query, "%" + searchText + "%");
                }

                return results;
            }
            catch (Exception ex)
            {
                // Logs the exception type and message, then rethrows with the original stack
                // intact.
                mvxLog.Error("Error on GetAllBackOfficeInventoriesId(): " + ex.GetType().Name);
                mvxLog.Error(ex.Message);
                throw;
            }
        }

        /// <summary>
        /// Returns ids of part lines in one inventory that still have no reading, ordered by
        /// location name and then part code. A report part with the same Id overrides the
        /// back-office reading. For example, a line with boip.ReadingQuantity 4 and no report part
        /// counts as read. The same line with a report part whose reading is null counts as unread.
        /// With no report part and a null back-office reading, it is also unread.
        /// </summary>
        public async Task<IList<ObjectId>> GetBackOfficeInventoryPartsToReadIds(string inventoryId, string searchText)
        {
            var query = $" select boip.Id " +
                $" from {BackOfficeInventoryTableName} boi " +
                $" join {BackOfficeInventoryPartTableName} boip on boip.RefBackOfficeInventory = boi.Id " +
                $" join {BackOfficePartTableName} p on p.Id = boip.RefPart " +
                $" left join {InventoryReportTableName} ai " +
                $" on boi.Id = ai.RefBackOfficeInventory " +
                $" left join {InventoryReportPartTableName} aip " +
                $" on aip.RefInventoryReport = ai.Id and aip.Id = boip.Id" +
                $" where boi.Id = ?1 and " +
                $" ( ( aip.Id is null and boip.ReadingQuantity is null ) or " +
                $" ( aip.Id is not null and aip.ReadingQuantity is null ) ) ";

            if (!string.IsNullOrEmpty(searchText))
            {
                // Prefixes % and _ with ^ so the user's text matches literally under escape '^'.
                // For example, "A_1" becomes "%A^_1%" and matches only a literal underscore.
                searchText = searchText.Replace("%", "^%");
                searchText = searchText.Replace("_", "^_");
                searchText = $"%{searchText}%";
                // Applying upper to both sides makes the match case-insensitive. A line matches
                // when its part code, part name or location name contains the text.
                query += " and ( upper(p.Code) like upper(?2) escape '^' or upper(p.Name) like upper(?2) escape '^' " +
                    " or upper(boip.LocationName) like upper(?2) escape '^' ) ";
            }

            query += " order by boip.LocationName, p.Code ";

            // The SQL is built on the caller's thread, while only the query itself runs on the
            // thread pool under the lock.
            return await Task.Run(() =>
            {
                try
                {
                    lock (locker)
                    {
                        // ?1 binds inventoryId and ?2 binds the escaped pattern. The pattern is
                        // only referenced when a search clause was appended.
                        var results = Database.Query<ObjectId>(query, inventoryId, searchText);
                        return results;
                    }

                }
                catch (Exception ex)
                {
                    mvxLog.Error($"Error on GetBackOfficeInventoryPartsToReadIds(): " + ex.GetType().Name);
                    mvxLog.Error(ex.Message);
                    throw;
                }
            });
        }

        /// <summary>
        /// Mirror of GetBackOfficeInventoryPartsToReadIds that returns the lines that do have a
        /// reading. A report part's reading wins over the back-office reading, and the same escaped
        /// search and ordering are applied.
        /// </summary>
        public async Task<IList<ObjectId>> GetBackOfficeInventoryReadPartsIds(string inventoryId, string searchText)
        {
            var query = $" select boip.Id " +
                $" from {BackOfficeInventoryTableName} boi " +
                $" join {BackOfficeInventoryPartTableName} boip on boip.RefBackOfficeInventory = boi.Id " +
                $" join {BackOfficePartTableName} p on p.Id = boip.RefPart " +
                $" left join {InventoryReportTableName} ai " +
                $" on boi.Id = ai.RefBackOfficeInventory " +
                $" left join {InventoryReportPartTableName} aip " +
                $" on aip.RefInventoryReport = ai.Id and aip.Id = boip.Id" +
                $" where boi.Id = ?1 and " +
                $" ( ( aip.Id is null and boip.ReadingQuantity is not null ) or " +
                $" ( aip.Id is not null and aip.ReadingQuantity is not null ) ) ";

            if (!string.IsNullOrEmpty(searchText))
            {
                searchText = searchText.Replace("%", "^%");
                searchText = searchText.Replace("_", "^_");
                searchText = $"%{searchText}%";
                query += " and ( upper(p.Code) like upper(?2) escape '^' or upper(p.Name) like upper(?2) escape '^' " +
                    " or upper(boip.LocationName) like upper(?2) escape '^' ) ";
            }

            query += " order by boip.LocationName, p.Code ";

            return await Task.Run(() =>
            {
                try
                {
                    lock (locker)
                    {
                        var results = Database.Query<ObjectId>(query, inventoryId, searchText);
                        return results;
                    }

                }
                catch (Exception ex)
                {
                    mvxLog.Error($"Error on GetBackOfficeInventoryReadPartsIds(): " + ex.GetType().Name);
                    mvxLog.Error(ex.Message);
                    throw;
                }
            });
        }

        /// <summary>
        /// Counts rows of the join between back-office inventories and inventory reports. An
        /// inventory without a report is not counted, and one with several reports is counted once
        /// per report.
        /// </summary>
        public int GetBackOfficeInventoryToSyncCount()
        {
            var query = $" select count(boi.Id) from BackOfficeInventory boi " +
                " join InventoryReport report on boi.Id = report.RefBackOfficeInventory ";

            try
            {
                lock (locker)
                {
                    var result = Database.ExecuteScalar<int>(query);
                    return result;
                }

            }
            catch (Exception ex)
            {
                mvxLog.Error("Error on GetBackOfficeInventoryToSyncCount(): " + ex.GetType().Name);
                mvxLog.Error(ex.Message);
                throw;
            }
        }

        /// <summary>
        /// Projects one part line. OriginalQuantity is the back-office reading and EditedQuantity
        /// is the reading from the matching report part. When no report part shares the line's Id,
        /// EditedQuantity and RefInventoryReportPart come back null.
        /// </summary>
        public InventoryPartLine GetInventoryPartLine(string inventoryPartId)
        {
            var query = $" select boip.Id, p.Code as PartCode, p.Name as PartName, boip.LocationName, " +
                $" aip.ReadingQuantity as EditedQuantity, boip.ReadingQuantity as OriginalQuantity, " +
                $" aip.Id as RefInventoryReportPart " +
                $" from {BackOfficeInventoryTableName} boi " +
                $" join {BackOfficeInventoryPartTableName} boip on boip.RefBackOfficeInventory = boi.Id " +
                $" join {BackOfficePartTableName} p on p.Id = boip.RefPart " +
                $" left join {InventoryReportTableName} ai " +
                $" on boi.Id = ai.RefBackOfficeInventory " +
                $" left join {InventoryReportPartTableName} aip " +
                $" on aip.RefInventoryReport = ai.Id and aip.Id = boip.Id" +
                $" where boip.Id = ?1 ";

            try
            {
                lock (locker)
                {
                    // FindWithQuery maps the first row onto InventoryPartLine by column alias and
                    // yields null when no line has that Id.
                    var inventoryLine = Database.FindWithQuery<InventoryPartLine>(query, inventoryPartId);
                    return inventoryLine;
                }

            }
            catch (Exception ex)
            {
                mvxLog.Error("Error on GetInventoryPartLine(): " + ex.GetType().Name);
                mvxLog.Error(ex.Message);
                throw;
            }
        }

        /// <summary>
        /// Reports whether any part line of the inventory has a report part whose reading differs
        /// from the back-office reading. Inner joins restrict the count to lines that have a report
        /// part.
        /// </summary>
        public bool InventoryHasModifiedParts(string backOfficeInventoryId)
        {
            if (string.IsNullOrEmpty(backOfficeInventoryId)) throw new ArgumentNullException(nameof(backOfficeInventoryId));

            // The explicit null checks are needed because in SQL a comparison with != involving
            // null gives null, not true. For example, back-office 5 against report null is caught
            // only by the second clause, while 5 against 7 is caught by the third.
            var query = $" select count(boip.Id) " +
                $" from {BackOfficeInventoryTableName} boi " +
                $" join {BackOfficeInventoryPartTableName} boip on boip.RefBackOfficeInventory = boi.Id " +
                $" join {InventoryReportTableName} ai " +
                $" on boi.Id = ai.RefBackOfficeInventory " +
                $" join {InventoryReportPartTableName} aip " +
                $" on aip.RefInventoryReport = ai.Id and aip.Id = boip.Id " +
                $" where boi.Id = ?1 " +
                $" and ( " +
                $" (boip.ReadingQuantity is null and aip.ReadingQuantity is not null) or " +
                $" (boip.ReadingQuantity is not null and aip.ReadingQuantity is null) or " +
                $" boip.ReadingQuantity != aip.ReadingQuantity " +
                $" ) ";

            try
            {
                lock (locker)
                {
                    var count = Database.ExecuteScalar<int>(query, backOfficeInventoryId);

                    return count > 0;
                }

            }
            catch (Exception ex)
            {
                mvxLog.Error("Error on InventoryHasModifiedParts(): " + ex.GetType().Name);
                mvxLog.Error(ex.Message);
                throw;
            }

        }

        /// <summary>
        /// Deletes back-office inventories together with their parts, their inventory reports and
        /// those reports' parts. Ids are processed in pages of pageSize so each Contains filter,
        /// translated to an IN list, stays bounded.
        /// </summary>
        public async Task DeleteBackOfficeInventories(IList<string> backOfficeInventoryIds)
        {
            if (backOfficeInventoryIds == null) throw new ArgumentNullException(nameof(backOfficeInventoryIds));

            int page = 0;
            int count = backOfficeInventoryIds.Count;
            var reportIds = new List<string>();

            // delete INVENTORY REPORTS and PARTS
            page = 0;
            // Pages cover the ids exactly. If pageSize were 100 and there were 250 ids, the pages
            // would take 100, 100 and 50. An empty list runs no page.
            while (page * pageSize < count)
            {
                int toDelete = Math.Min(pageSize, count - page * pageSize);
                var currentIds = backOfficeInventoryIds.Skip(page * pageSize).Take(toDelete);
                List<ObjectId> currentReportsIds;
                lock (locker)
                {
                    // This lookup runs synchronously on the caller's thread, taking the lock
                    // separately for each page.
                    currentReportsIds = Database.Table<InventoryReport>()
                        .Where(x => currentIds.Contains(x.RefBackOfficeInventory))
                        .Select(x => new ObjectId { Id = x.Id }).ToList();
                }

                if (currentReportsIds.Any())
                    reportIds.AddRange(currentReportsIds.Select(x => x.Id));
                page++;
            }

            // Reports and their parts are deleted before the inventories they reference, through
            // DeleteInventoryReports.
            if (reportIds.Count > 0)
                await DeleteInventoryReports(reportIds);

            // delete BACKOFFICE INVENTORIES and PARTS
            await Task.Run(() =>
            {
                // The second phase holds the lock for all pages. page and count are the outer
                // locals captured by the lambda, so they are reset before reuse.
                lock (locker)
                {
                    page = 0;
                    count = backOfficeInventoryIds.Count;

                    page = 0;
                    while (page * pageSize < count)
                    {
                        int toDelete = Math.Min(pageSize, count - page * pageSize);
                        var currentIds = backOfficeInventoryIds.Skip(page * pageSize).Take(toDelete);
                        // Within each page, part lines are removed before their parent inventory
                        // rows.
                        Database.Table<BackOfficeInventoryPart>().Delete(x => currentIds.Contains(x.RefBackOfficeInventory));
                        Database.Table<BackOfficeInventory>().Delete(x => currentIds.Contains(x.Id));
                        page++;
                    }
                }
            });
        }

        /// <summary>
        /// Single-id convenience over DeleteBackOfficeInventories. Unlike the list version, it also
        /// rejects an empty string.
        /// </summary>
        public async Task DeleteBackOfficeInventory(string backOfficeInventoryId)
        {
            if (string.IsNullOrEmpty(backOfficeInventoryId)) throw new ArgumentNullException(nameof(backOfficeInventoryId));

            await DeleteBackOfficeInventories(new List<string> { backOfficeInventoryId });

        }

        /// <summary>
        /// Single-id convenience over DeleteInventoryReports, which also removes the report's
        /// parts.
        /// </summary>
        public async Task DeleteInventoryReport(string reportId)
        {
            if (string.IsNullOrEmpty(reportId)) throw new ArgumentNullException(nameof(reportId));

            await DeleteInventoryReports(new List<string> { reportId });
        }

        /// <summary>
        /// Deletes one report part by primary key on the thread pool and leaves its parent report
        /// in place.
        /// </summary>
        public async Task DeleteInventoryReportPart(string inventoryReportPartId)
        {
            if (string.IsNullOrEmpty(inventoryReportPartId)) throw new ArgumentNullException(nameof(inventoryReportPartId));

            await Task.Run(() =>
            {
                lock (locker)
                {
                    Database.Delete<InventoryReportPart>(inventoryReportPartId);
                }
            });
        }

        /// <summary>
        /// Deletes inventory reports and their parts in pages of pageSize, all under one lock on
        /// the thread pool. Each page removes the parts first and then the reports.
        /// </summary>
        public async Task DeleteInventoryReports(IList<string> reportIds)
        {
            if (reportIds == null) throw new ArgumentNullException(nameof(reportIds));

            await Task.Run(() =>
            {
                lock (locker)
                {
                    int page = 0;
                    int count = reportIds.Count;
                    page = 0;
                    while (page * pageSize < count)
                    {
                        int toDelete = Math.Min(pageSize, count - page * pageSize);
                        var currentIds = reportIds.Skip(page * pageSize).Take(toDelete);
                        Database.Table<InventoryReportPart>().Delete(x => currentIds.Contains(x.RefInventoryReport));
                        Database.Table<InventoryReport>().Delete(x => currentIds.Contains(x.Id));
                        page++;
                    }

                }
            });

        }

        /// <summary>
        /// Builds the inventories that have a report, each with its parts and its report attached.
        /// Reports, report parts, inventories and parts are each read once in sorted order.
        /// Children are then merged into parents by advancing a single forward enumerator, which
        /// only works because parent ids and child references are sorted by the same key.
        /// </summary>
        public async Task<IList<BackOfficeInventory>> GetBackOfficeInventoriesToSync()
        {
            return await Task.Run(() =>
            {
                var reports = new Dictionary<string, InventoryReport>();
                List<InventoryReport> backofficeInventoriesReports;
                List<BackOfficeInventory> results;

                lock (locker)
                {

                    // Ordered by Id so the walk lines up with report parts ordered by
                    // RefInventoryReport.
                    backofficeInventoriesReports = Database.Table<InventoryReport>().OrderBy(x => x.Id).ToList();

                    if (backofficeInventoriesReports.Count > 0)
                    {
                        var reportsIds = backofficeInventoriesReports.Select(x => x.Id).ToList();
                        var reportsParts = Database.Table<InventoryReportPart>()
                            .Where(x => reportsIds.Contains(x.RefInventoryReport)).OrderBy(x => x.RefInventoryReport).GetEnumerator();
                        // Primes the enumerator onto the first part. The loops below treat a null
                        // Current as the end of the children.
                        reportsParts.MoveNext();

                        foreach (var report in backofficeInventoriesReports)
                        {
                            report.Parts = report.Parts ?? new List<InventoryReportPart>();
                            // Takes consecutive parts while they reference this report and stops
                            // at the first that belongs to a later one. FromDB is called with the
                            // culture service before each part is attached.
                            while (reportsParts.Current != null && reportsParts.Current.RefInventoryReport == report.Id)
                            {
                                reportsParts.Current.FromDB(cultureAndGlobalizationService);
                                report.Parts.Add(reportsParts.Current);
                                reportsParts.MoveNext();
                            }

                            // Keyed by back-office inventory id. If two reports referenced the
                            // same inventory, the one later in Id order would replace the earlier.
                            reports[report.RefBackOfficeInventory] = report;
                        }

                        var backofficeInventoriesIds = backofficeInventoriesReports.Select(x => x.RefBackOfficeInventory)
                            .Distinct().ToList();

                        // Only inventories referenced by some report are loaded. Sorting by Id
                        // matches the parts, which are sorted by RefBackOfficeInventory.
                        var backofficeInventories = Database.Table<BackOfficeInventory>().Where(x => backofficeInventoriesIds.Contains(x.Id)).OrderBy(x => x.Id).ToList();

                        if (backofficeInventories.Count > 0)
                        {
                            var parts = Database.Table<BackOfficeInventoryPart>().Where(x => backofficeInventoriesIds.Contains(x.RefBackOfficeInventory)).OrderBy(x => x.RefBackOfficeInventory).GetEnumerator();
                            parts.MoveNext();
                            foreach (var inv in backofficeInventories)
                            {
                                inv.Parts = inv.Parts ?? new List<BackOfficeInventoryPart>();
                                while (parts.Current != null && parts.Current.RefBackOfficeInventory == inv.Id)
                                {
                                    parts.Current.FromDB(cultureAndGlobalizationService);
                                    inv.Parts.Add(parts.Current);
                                    parts.MoveNext();
                                }

                                // Attaches the report collected above, joined through the
                                // inventory id.
                                if (reports.ContainsKey(inv.Id)) inv.Report = reports[inv.Id];
                            }
                        }

                        results = backofficeInventories;
                    }
                    else
                        results = new List<BackOfficeInventory>();
                }

                return results;
            });
        }

        /// <summary>
        /// Loads every back-office inventory with its parts, its report and the report's parts.
        /// Each of the four tables is read once in sorted order and merged by forward enumerators.
        /// The elapsed time is traced.
        /// </summary>
        public async Task<IList<BackOfficeInventory>> GetBackOfficeInventoriesWithChilds()
        {
            return await Task.Run(() =>
            {
                lock (locker)
                {
                    var backofficeInventoriesWatch = new Stopwatch();
                    backofficeInventoriesWatch.Start();

                    // The query is deferred and only executes when the foreach below enumerates
                    // it, still inside the lock.
                    var invWithoutParts = Database.Table<BackOfficeInventory>().OrderBy(x => x.Id);
                    IList<BackOfficeInventory> backofficeInventories = new List<BackOfficeInventory>();

                    var backofficeInventoriesPartsEnum = Database.Table<BackOfficeInventoryPart>().OrderBy(x => x.RefBackOfficeInventory)
                        .GetEnumerator();

                    var backofficeInventoriesReportEnum = Database.Table<InventoryReport>().OrderBy(x => x.RefBackOfficeInventory)
                        .GetEnumerator();

                    // Each child enumerator is primed once, and from then on it only moves forward
                    // across all parents.
                    backofficeInventoriesPartsEnum.MoveNext();

                    backofficeInventoriesReportEnum.MoveNext();

                    var reportPartsEnum = Database.Table<InventoryReportPart>().OrderBy(x => x.RefInventoryReport)
                        .GetEnumerator();

                    reportPartsEnum.MoveNext();

                    foreach (var inv in invWithoutParts)
                    {
                        inv.Parts = inv.Parts ?? new List<BackOfficeInventoryPart>();

                        // a backofficeinventory can have 0 parts
                        SkipUnmatchedChildren(backofficeInventoriesPartsEnum, x => x.RefBackOfficeInventory, inv.Id);
                        while (backofficeInventoriesPartsEnum.Current != null && backofficeInventoriesPartsEnum.Current.RefBackOfficeInventory == inv.Id)
                        {
                            backofficeInventoriesPartsEnum.Current.FromDB(cultureAndGlobalizationService);
                            inv.Parts.Add(backofficeInventoriesPartsEnum.Current);
                            backofficeInventoriesPartsEnum.MoveNext();
                        }

                        // a backofficeinventory can have 0 reports
                        SkipUnmatchedChildren(backofficeInventoriesReportEnum, x => x.RefBackOfficeInventory, inv.Id);
                        // Any report rows for the inventory are consumed here. If more than one
                        // exists, the last one read stays in inv.Report.
                        while (backofficeInventoriesReportEnum.Current != null && backofficeInventoriesReportEnum.Current.RefBackOfficeInventory == inv.Id)
                        {
                            inv.Report = backofficeInventoriesReportEnum.Current;
                            inv.Report.FromDB(cultureAndGlobalizationService);
                            backofficeInventoriesReportEnum.MoveNext();
                        }

                        backofficeInventories.Add(inv);
                    }

                    // a backofficeinventory report can have 0 parts
                    foreach (var report in backofficeInventories.Where(x => x.Report != null).Select(x => x.Report).OrderBy(x => x.Id, StringComparer.Ordinal))
                    {
                        // Reports are reordered by Id with ordinal comparison so the walk follows
                        // the report parts, which are sorted by RefInventoryReport in the
                        // database.
                        report.Parts = report.Parts ?? new List<InventoryReportPart>();
                        SkipUnmatchedChildren(reportPartsEnum, x => x.RefInventoryReport, report.Id);
                        while (reportPartsEnum.Current != null && reportPartsEnum.Current.RefInventoryReport == report.Id)
                        {
                            reportPartsEnum.Current.FromDB(cultureAndGlobalizationService);
                            report.Parts.Add(reportPartsEnum.Current);
                            reportPartsEnum.MoveNext();
                        }
                    }

                    backofficeInventoriesWatch.Stop();

                    // The timing covers the whole load and merge and is logged only at trace
                    // level.
                    mvxLog.Trace("Took {0} secs to load {1} backofficeinventories ", backofficeInventoriesWatch.Elapsed.TotalSeconds, backofficeInventories.Count);

                    return backofficeInventories;
                }
            });
        }

        /// <summary>
        /// Builds the list row for one inventory. State comes from the report's state when a report
        /// exists, otherwise from the back-office inventory's own state. IsModified is true exactly
        /// when a report row was joined. limit 1 keeps a single row should several reports match.
        /// </summary>
        public InventoryLine GetBackOfficeInventoryLine(string id)
        {
            if (string.IsNullOrEmpty(id)) throw new ArgumentNullException(nameof(id));

            var query = $@" select boi.Id , boi.Code, boi.Name, boi.StoreName, boi.CreationDateUtc as CreationDate,
                coalesce(airstate.Value, boistate.Value) as State,
                report.HasSyncError as IsInError, (report.Id is not null) as IsModified
                from  {BackOfficeInventoryTableName} boi
                left join {InventoryReportTableName} report on boi.Id = report.RefBackOfficeInventory
                left join InventoryState boistate on boi.RefState = boistate.Id
                left join InventoryState airstate on report.RefState = airstate.Id
                where boi.Id = ?1
                limit 1 ";


            try
            {
                InventoryLine line = null;
                lock (locker)
                {
                    line = Database.FindWithQuery<InventoryLine>(query, id);
                }

                // Marks the stored creation time as UTC without shifting its value.
                if (line != null)
                    line.CreationDate = DateTime.SpecifyKind(line.CreationDate, DateTimeKind.Utc);

                return line;
            }
            catch (SQLiteException ex)
            {
                mvxLog.Error(ex.Message);
                throw;
            }
        }
    }
}
