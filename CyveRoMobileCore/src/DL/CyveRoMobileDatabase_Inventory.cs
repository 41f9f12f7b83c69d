/*
 * Reads and writes inventory, part and issuer rows in the local SQLite database, running each
 * database call under the shared locker while Task.Run keeps the work off the calling thread.
 * Saves first copy each parent id into its child rows, then upsert parents before children; the
 * inventory save then passes its reports on to SaveReports so report parts get linked too. Loads
 * go the other way: they read a parent, query its children by that key, and most inventory loaders
 * run FromDB on what they read. Deletes remove child rows before their parents inside one
 * transaction, paging long id lists.
 */
using CyveRo.Mobile.Core.Interfaces;
using CyveRo.Mobile.Core.Models;
using DMA.Common;
using MvvmCross;
using MvvmCross.Logging;
using SQLite;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;

namespace CyveRo.Mobile.Core.DL
{
    public partial class CyveRoMobileDatabase : IDBService
    {
        /// <summary>
        /// Builds the id query over back-office inventories, left-joining the optional report and
        /// both state tables so an inventory with no report still appears. ?1 is not bound here, so
        /// when searchText is given the caller has to supply it as the first query argument.
        /// </summary>
        private string GetBackOfficeInventoriesIdQuery(bool inError, bool toSync, string searchText)
        {
            string query = $" select boi.Id as Id, '{BackOfficeInventoryTableName}' as ObjectType,\r\n                boi.CreationDateUtc\r\n                from {BackOfficeInventoryTableName} boi\r\n                left join InventoryState boistate on boistate.Id = boi.RefState\r\n                left join InventoryReport report on report.RefBackOfficeInventory = boi.Id\r\n                left join InventoryState airstate on airstate.Id = report.RefState";
            // A where clause is added only when a filter is requested; with all three off, every
            // inventory is listed. The single | evaluates both flags, which gives the same result
            // as || here.
            if (toSync | inError || !string.IsNullOrEmpty(searchText))
            {
                List<string> filters = new List<string>();
                if (toSync)
                    filters.Add(" (report.Id is not null)");
                if (inError)
                    filters.Add(" report.HasSyncError = 1 ");
                // The state compared is the inventory's own state when it has no report, and the
                // report's state otherwise. like compares ?1 as bound, so partial matches depend
                // on wildcards in the bound value.
                if (!string.IsNullOrEmpty(searchText))
                    filters.Add(" ( boi.Code like ?1 or boi.Name like ?1 or boi.StoreName like ?1 or  ( report.id is null and boistate.Value like ?1 ) or (report.id is not null and airstate.Value like ?1) ) ");
                // Filters are joined with and, so toSync plus a search text gives where (report.Id
                // is not null) and ( ... ); inError alone keeps only inventories whose report has
                // HasSyncError = 1.
                query += $" where {string.Join(" and ", filters)}";
            }
            return query;
        }

        /// <summary>
        /// Loads one inventory with its parts, its report and the report's parts, running FromDB on
        /// each; returns null when no row has the id.
        /// </summary>
        public async Task<BackOfficeInventory> GetBackOfficeInventoryWithChilds(string id)
        {
            if (string.IsNullOrEmpty(id))
                throw new ArgumentNullException(nameof(id));
            return await Task.Run(() =>
            {
                lock (locker)
                {
                    // Timing starts inside the lock, so the traced time leaves out any wait for
                    // the lock.
                    Stopwatch stopwatch = new Stopwatch();
                    stopwatch.Start();
                    var result = Database.Table<BackOfficeInventory>().FirstOrDefault(x => x.Id == id);
                    if (result == null)
                        return null;
                    result.FromDB(cultureAndGlobalizationService);
                    result.Parts = Database.Table<BackOfficeInventoryPart>().Where(x => x.RefBackOfficeInventory == id).ToList();
                    foreach (var part in result.Parts)
                    {
                        part.FromDB(cultureAndGlobalizationService);
                    }
                    // FirstOrDefault attaches at most one report, even if several report rows
                    // point to this inventory.
                    result.Report = Database.Table<InventoryReport>().FirstOrDefault(x => x.RefBackOfficeInventory == id);
                    if (result.Report != null)
                    {
                        result.Report.FromDB(cultureAndGlobalizationService);
                        string reportId = result.Report.Id;
                        result.Report.Parts = Database.Table<InventoryReportPart>().Where(x => x.RefInventoryReport == reportId).ToList();
                        foreach (var part in result.Report.Parts)
                        {
                            part.FromDB(cultureAndGlobalizationService);
                        }
                    }
                    stopwatch.Stop();
                    mvxLog.Trace("To load one  = {0} sec", stopwatch.Elapsed.TotalSeconds);
                    return result;
                }
            });
        }

        /// <summary>
        /// Lighter load than GetBackOfficeInventoryWithChilds: the inventory and its report pass
        /// through FromDB, but no parts are queried for either.
        /// </summary>
        public async Task<BackOfficeInventory> GetBackOfficeInventoryWithReport(string id)
        {
            if (string.IsNullOrEmpty(id))
                throw new ArgumentNullException(nameof(id));

            return await Task.Run(() =>
            {
                // Here the stopwatch starts before the lock, so the traced time includes waiting
                // for other database work.
                Stopwatch stopwatch = new Stopwatch();
                stopwatch.Start();
                BackOfficeInventory result = null;
                lock (locker)
                {
                    result = Database.Table<BackOfficeInventory>().FirstOrDefault(x => x.Id == id);
                    if (result != null)
                    {
                        result.FromDB(cultureAndGlobalizationService);
                        result.Report = Database.Table<InventoryReport>().FirstOrDefault(x => x.RefBackOfficeInventory == id);
                        if (result.Report != null)
                            result.Report.FromDB(cultureAndGlobalizationService);
                    }
                }
                stopwatch.Stop();
                if (result == null)
                    mvxLog.Trace("To load nothing = {0} sec", stopwatch.Elapsed.TotalSeconds);
                else
                    mvxLog.Trace("To load one  = {0} sec", stopwatch.Elapsed.TotalSeconds);

                return result;
            });
        }

        /// <summary>
        /// Loads a report by its own id and attaches its parts; FromDB runs on the parts only.
        /// Returns null when no report has the id, and throws on an empty id.
        /// </summary>
        public async Task<InventoryReport> GetInventoryReportWithChilds(string id)
        {
            if (string.IsNullOrEmpty(id))
                throw new ArgumentNullException(nameof(id));
            return await Task.Run(() =>
            {
                lock (locker)
                {
                    Stopwatch stopwatch = new Stopwatch();
                    stopwatch.Start();
                    var result = Database.Table<InventoryReport>().FirstOrDefault(x => x.Id == id);
                    if (result == null)
                        return null;
                    result.Parts = Database.Table<InventoryReportPart>().Where(x => x.RefInventoryReport == id).ToList();
                    foreach (var part in result.Parts)
                    {
                        part.FromDB(cultureAndGlobalizationService);
                    }
                    stopwatch.Stop();
                    mvxLog.Trace("To load one  = {0} sec", stopwatch.Elapsed.TotalSeconds);
                    return result;
                }
            });
        }

        /// <summary>
        /// Upserts inventories and their parts, then hands any attached reports to SaveReports.
        /// Links are set first so every part and report carries its parent's id before it is
        /// written.
        /// </summary>
        public async Task SaveBackOfficeInventories(IList<BackOfficeInventory> backOfficeInventories)
        {
            if (backOfficeInventories == null)
                throw new ArgumentNullException(nameof(backOfficeInventories));
            await Task.Run(() =>
            {
                foreach (var backOfficeInventory in backOfficeInventories)
                {
                    // Also replaces a null Parts with an empty list, which the SelectMany below
                    // relies on.
                    SetBackOfficeInventoryLinks(backOfficeInventory);
                }
                lock (locker)
                {
                    // "or replace" overwrites rows with the same primary key, and each InsertAll
                    // runs as its own transaction. Rows missing from Parts are left in the table,
                    // since nothing is deleted.
                    Database.InsertAll(backOfficeInventories, "or replace", true);
                    Database.InsertAll(backOfficeInventories.SelectMany(x => x.Parts), "or replace", true);
                }
            });
            // Reports are saved after the lock is released, through the same path as
            // SaveInventoryReport; their RefBackOfficeInventory was already set by the link step.
            var reports = backOfficeInventories.Where(x => x.Report != null).Select(x => x.Report).ToList();
            if (reports.Count > 0)
                await SaveReports(reports);
        }

        public async Task SaveBackOfficeInventory(BackOfficeInventory backOfficeInventory)
        {
            if (backOfficeInventory == null)
                throw new ArgumentNullException(nameof(backOfficeInventory));

            await SaveBackOfficeInventories(new List<BackOfficeInventory>() { backOfficeInventory });
        }

        public async Task SaveInventoryReport(InventoryReport report)
        {
            if (report == null)
                throw new ArgumentNullException(nameof(report));
            await SaveReports(new List<InventoryReport>() { report });
        }

        /// <summary>
        /// Sets each report part's RefInventoryReport, then upserts reports and then their parts,
        /// each InsertAll in its own transaction.
        /// </summary>
        public async Task SaveReports(IList<InventoryReport> reports)
        {
            if (reports == null)
                throw new ArgumentNullException(nameof(reports));
            await Task.Run(() =>
            {
                foreach (var report in reports)
                {
                    SetReportLinks(report);
                }
                lock (locker)
                {
                    Database.InsertAll(reports, "or replace", true);
                    Database.InsertAll(reports.SelectMany(x => x.Parts), "or replace", true);
                }
            });
        }

        /// <summary>
        /// Writes the inventory id into its report and parts; a null Parts becomes an empty list so
        /// later enumeration never meets null.
        /// </summary>
        private void SetBackOfficeInventoryLinks(BackOfficeInventory backOfficeInventory)
        {
            if (backOfficeInventory == null)
                return;
            if (backOfficeInventory.Report != null)
                backOfficeInventory.Report.RefBackOfficeInventory = backOfficeInventory.Id;
            backOfficeInventory.Parts = backOfficeInventory.Parts ?? new List<BackOfficeInventoryPart>();
            foreach (var part in backOfficeInventory.Parts)
                part.RefBackOfficeInventory = backOfficeInventory.Id;
        }
        /// <summary>
        /// Same linking for a report's parts, with null Parts turned into an empty list.
        /// </summary>
        private void SetReportLinks(InventoryReport report)
        {
            if (report == null)
                return;
            report.Parts = report.Parts ?? new List<InventoryReportPart>();
            foreach (var part in report.Parts)
                part.RefInventoryReport = report.Id;
        }

        /// <summary>
        /// Clears the stock, body and part tables in one transaction, children first, so a failure
        /// leaves all three as they were.
        /// </summary>
        public async Task DeleteAllPartsAsync() 
        {
            await Task.Run(() => 
            {
                lock (locker)
                {
                    Database.RunInTransaction(() =>
                    {
                        Database.DeleteAll<BackOfficePartStock>();
                        Database.DeleteAll<BackOfficePartBody>();
                        Database.DeleteAll<BackOfficePart>();
                    });
                }
            });
        }

        /// <summary>
        /// Deletes the given parts with their stock and body rows in one transaction; null or empty
        /// input returns without touching the database.
        /// </summary>
        public async Task DeletePartsAsync(IList<string> partsIds) 
        {
            if (partsIds == null || partsIds.Count == 0)
                return;

            await Task.Run(() => 
            {
                lock (locker)
                {
                    Database.RunInTransaction(() =>
                    {
                        int idCount = partsIds.Count;
                        // Pages the ids so each Contains becomes an IN list of at most pageSize
                        // values. With pageSize 500 and 1,200 ids, the pages hold 500, 500 and
                        // 200. pageSize must be above zero, or the loop never ends.
                        for (int i = 0; i * pageSize < idCount; i++)//for each pages
                        {
                            int currentPageSize = Math.Min(pageSize, (idCount - i * pageSize));
                            var currentIds = partsIds.Skip(i * pageSize).Take(currentPageSize);
                            // In each page, child rows go before the part rows they refer to.
                            Database.Table<BackOfficePartStock>().Delete(x => currentIds.Contains(x.PartId));
                            Database.Table<BackOfficePartBody>().Delete(x => currentIds.Contains(x.RefPart));
                            Database.Table<BackOfficePart>().Delete(x => currentIds.Contains(x.Id));
                        }
                    });
                }
            });
        }

        /// <summary>
        /// Finds a part whose code equals code ignoring case, optionally narrowed by body, stock
        /// management and store. Returns null for an empty code or when nothing matches. The query
        /// is built outside the lock because the helper is local.
        /// </summary>
        public async Task<BackOfficePart> GetPartLightByCode(string code, IList<string> bodyIds, bool? stockManagement, string storeId) 
        {
            if (string.IsNullOrEmpty(code))
                return null;
            return await Task.Run(() =>
            {
                var helper = sqlQueryHelperFactory.CreateHelper();

                // distinct removes the repeated rows that the body and stock joins can produce for
                // a single part.
                string query = $" select distinct part.*  from {backOfficePartName} part  ";
                List<string> filters = new List<string>();
                filters.Add(helper.AddParameter(" upper(part.Code) = upper({0}) ", code));

                // Empty body ids are dropped, and if none remain no body filter is applied. For
                // example, ["", "B1"] keeps only B1 and takes the single-id join branch.
                IList<string> lBodyIds = null;
                if (bodyIds != null && bodyIds.Count > 0)
                    lBodyIds = bodyIds.Where(x => !string.IsNullOrEmpty(x)).ToList();
                if (lBodyIds != null && lBodyIds.Count > 0)
                {
                    if (lBodyIds.Count > 1)
                    {
                        string bodyIdsIn = helper.AddInParameters(lBodyIds.Cast<object>());
                        query += $" join {backOfficePartBodyName} body  on part.Id = body.RefPart ";
                        filters.Add($" body.RefBody in {bodyIdsIn} ");
                    }
                    else
                    {
                        // {{0}} in the interpolated string yields a literal {0} for the helper to
                        // fill, so the single body id goes into the join condition instead of an
                        // IN list.
                        query += helper.AddParameter($" join {backOfficePartBodyName} body on part.Id = body.RefPart and body.RefBody = {{0}} ", lBodyIds[0]);
                    }
                }

                // Either stock filter needs the stock join, so a part with no stock row is then
                // excluded.
                if (stockManagement.HasValue || !string.IsNullOrEmpty(storeId))
                {
                    query += $" join {backOfficePartStockName} stock on part.Id = stock.PartId ";
                    if (!string.IsNullOrEmpty(storeId))
                        filters.Add(helper.AddParameter(" stock.StoreId = {0} ", storeId));
                    if (stockManagement.HasValue)
                        filters.Add(helper.AddParameter(" stock.StockManagement = {0} ", stockManagement.Value));
                }

                // filters always holds the code condition, so the where clause is never empty.
                query += $" where {String.Join(" and ", filters)}";
               
                lock (locker)
                {
                    try
                    {
                        // FindWithQuery returns the first matching row, or null when there is
                        // none.
                        return Database.FindWithQuery<BackOfficePart>(query, helper.Parameters);
                    }
                    catch (Exception ex)
                    {
                        // Failures are traced and rethrown unchanged.
                        mvxLog.Trace(ex.Message);
                        mvxLog.Trace(ex.StackTrace);
                        throw;
                    }
                }
            });
        }

        /// <summary>
        /// Deletes issuers and their body links in pages of pageSize inside one transaction, bodies
        /// before issuers; null or empty input does nothing.
        /// </summary>
        public async Task DeleteIssuersAsync(IList<string> issuersIds)
        {
            if (issuersIds == null || issuersIds.Count == 0)
                return;
            await Task.Run(() =>
            {
                lock (locker)
                {
                    Database.RunInTransaction(() =>
                    {
                        int idCount = issuersIds.Count;
                        for (int i = 0; i * pageSize < idCount; i++)//for each pages
                        {
                            int currentPageSize = Math.Min(pageSize, (idCount - i * pageSize));
                            var currentIds = issuersIds.Skip(i * pageSize).Take(currentPageSize);
                            Database.Table<BackOfficeIssuerBody>().Delete(x => currentIds.Contains(x.RefIssuer));
                            Database.Table<BackOfficeIssuer>().Delete(x => currentIds.Contains(x.Id));
                        }
                    });
                }
            });
        }

        /// <summary>
        /// Lists issuers sorted by last name ignoring case. With a non-empty refBody, only issuers
        /// linked to that body are returned; otherwise all issuers are returned.
        /// </summary>
        public async Task<List<BackOfficeIssuer>> GetIssuersLightForBody(string refBody)
        {
            return await Task.Run(() =>
            {
                // refBody is always passed as the first bound value, even when the join that uses
                // ?1 is left out.
                var vBind = new List<string>() { refBody };

                string query = $" select issuer.* from {backOfficeIssuerName} issuer ";
                if (!string.IsNullOrEmpty(refBody))
                    query += $" join {backOfficeIssuerBodyName} body  on issuer.Id = body.RefIssuer and body.RefBody = ?1 ";
                query += " order by upper(issuer.LastName) ";
                lock (locker)
                {
                    try
                    {
                        return Database.Query<BackOfficeIssuer>(query, vBind.ToArray());
                    }
                    catch (Exception ex)
                    {
                        mvxLog.Trace(ex.Message);
                        throw;
                    }
                }
            });
        }

        /// <summary>
        /// Loads all issuers with their bodies using two queries and one merging pass over the
        /// sorted lists, instead of one body query per issuer.
        /// </summary>
        public async Task<IList<BackOfficeIssuer>> GetIssuersWithChilds()
        {
            return await Task.Run(() =>
            {
                lock (locker)
                {
                    var result = Database.Table<BackOfficeIssuer>().OrderBy(x => x.Id).ToList();
                    if (result.Count > 0)
                    {
                        // Relies on both lists being sorted by issuer id: the bodies are read once
                        // in RefIssuer order while the issuers are walked in Id order, so each
                        // issuer takes the run of bodies that matches it. This only lines up if
                        // both orderings compare ids the same way. A body whose RefIssuer has no
                        // issuer is skipped.
                        var bodiesResult = Database.Table<BackOfficeIssuerBody>().OrderBy(x => x.RefIssuer).GetEnumerator();
                        // Primes the enumerator; the loop below stops taking bodies when Current
                        // is null.
                        bodiesResult.MoveNext();
                        foreach (var issuer in result)
                        {
                            // Issuers A and B with bodies ordered A, A, C give A two bodies and B
                            // none.
                            issuer.Bodies = issuer.Bodies ?? new List<BackOfficeIssuerBody>();
                            SkipUnmatchedChildren(bodiesResult, x => x.RefIssuer, issuer.Id);
                            while (bodiesResult.Current != null && bodiesResult.Current.RefIssuer == issuer.Id)
                            {
                                issuer.Bodies.Add(bodiesResult.Current);
                                bodiesResult.MoveNext();
                            }
                        }
                    }
                    return result;
                }
            });
        }

        /// <summary>
        /// Returns the issuer with its bodies, or null when no row has the id; an empty id throws.
        /// </summary>
        public async Task<BackOfficeIssuer> GetIssuerWithChilds(string id)
        {
            if (string.IsNullOrEmpty(id))
                throw new ArgumentNullException(nameof(id));
            return await Task.Run(() =>
            {
                lock (locker)
                {
                    try
                    {
                        var result = Database.Get<BackOfficeIssuer>(id);
                        if (result != null)
                            result.Bodies = Database.Table<BackOfficeIssuerBody>().Where(x => x.RefIssuer == id)?.ToList() ?? new List<BackOfficeIssuerBody>();
                        return result;
                    }
                    catch (InvalidOperationException)
                    {
                        return null;
                    }
                }
            });
        }

        /// <summary>
        /// Bodies are linked and gathered on the calling thread before Task.Run. An issuer whose
        /// Bodies is null keeps its stored bodies, since nothing is deleted.
        /// </summary>
        public async Task SaveIssuersAsync(IList<BackOfficeIssuer> issuers)
        {
            if (issuers == null)
                throw new ArgumentNullException(nameof(issuers));

            //bodies
            List<BackOfficeIssuerBody> bodies = new List<BackOfficeIssuerBody>();
            foreach (var issuer in issuers)
            {
                if (issuer.Bodies != null)
                {
                    foreach (var body in issuer.Bodies)
                        body.RefIssuer = issuer.Id;
                    bodies.AddRange(issuer.Bodies);
                }
            }

            await Task.Run(() =>
            {
                lock (locker)
                {
                    // Issuers are written before bodies, each list in its own transaction, and
                    // rows with the same key are replaced.
                    Database.InsertAll(issuers, "or replace", true);
                    Database.InsertAll(bodies, "or replace", true);
                }
            });
        }
    }
}
