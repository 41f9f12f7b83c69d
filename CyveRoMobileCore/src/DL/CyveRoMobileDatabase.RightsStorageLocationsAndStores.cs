/*
 * Implements the document-right, storage-location, store and technician reads and writes of the
 * database service against a SQLite connection. Each method that touches Database runs its work
 * inside Task.Run and under the shared locker object, so those calls leave the calling thread and
 * are serialized with one another. Lookups use sqlite-net table queries or hand-built SQL whose
 * table names come from fields and whose values are bound as positional parameters. Writes use
 * InsertAll with "or replace", and bulk deletes run inside a transaction and go through the ids in
 * pages of pageSize. Stores and technicians have body link rows that are deleted together with
 * their parents, and stores get their bodies attached when read.
 */
using DMA.Common;
using DMA.Common.Enums;
using DMA.Common.Models;
using CyveRo.Mobile.Core.Interfaces;
using CyveRo.Mobile.Core.Models;
using MvvmCross.Logging;
using CyveRo.Mobile.Core.Helpers;
using SQLite;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MvvmCross;
using System.Runtime.CompilerServices;

namespace CyveRo.Mobile.Core.DL
{
    public partial class CyveRoMobileDatabase : IDBService
    {
        #region Public

        #region IDBService implementation

        #region Electronic Document Rights

        /// <summary>
        /// Finds the body-specific right document whose DocumentName equals the back-office code of
        /// rightDocumentCode and whose BodyId equals refBody. A null or empty refBody returns null
        /// without querying, and FirstOrDefault yields null when no row matches.
        /// </summary>
        public async Task<BodyRightDocument> GetBodyRightDocumentByCodeAndRefBody(string refBody, RightDocumentCode rightDocumentCode)
        {
            if (string.IsNullOrEmpty(refBody))
                return null;

            return await Task.Run(() =>
            {
                BodyRightDocument result;

                // This lock is shared by every method here, so queries on Database from background
                // threads run one at a time.
                lock (locker)
                {
                    try
                    {
                        var code = rightDocumentCode.GetBackOfficeCode();
                        result = Database.Table<BodyRightDocument>().FirstOrDefault(x => x.DocumentName.Equals(code) && x.BodyId.Equals(refBody));
                    }
                    catch (InvalidOperationException ex)
                    {
                        mvxLog.Trace(ex.Message);
                        mvxLog.Trace(ex.StackTrace);
                        // Only InvalidOperationException is traced, with its stack, and it is then
                        // rethrown, so the caller's await still sees the original exception. Other
                        // exception types pass through untraced.
                        throw;
                    }
                }

                return result;
            });
        }

        /// <summary>
        /// Same lookup as the body version, but against the shared table and matching on
        /// DocumentName only. If several rows share a code, the first one returned wins.
        /// </summary>
        public async Task<SharedRightDocument> GetSharedRightDocumentByCode(RightDocumentCode rightDocumentCode)
        {
            return await Task.Run(() =>
            {
                SharedRightDocument result;

                lock (locker)
                {
                    try
                    {
                        var code = rightDocumentCode.GetBackOfficeCode();
                        result = Database.Table<SharedRightDocument>().FirstOrDefault(x => x.DocumentName.Equals(code));
                    }
                    catch (InvalidOperationException ex)
                    {
                        mvxLog.Trace(ex.Message);
                        mvxLog.Trace(ex.StackTrace);
                        throw;
                    }
                }

                return result;
            });
        }

        /// <summary>
        /// A missing shared document yields false. Otherwise the enum values are compared
        /// numerically, so a stored right type equal to or ranked above the requested minimum
        /// enables the right, and one ranked below it does not.
        /// </summary>
        public async Task<bool> IsAssetSharedRightEnabledForConnectedUser(
            RightDocumentCode rightDocumentCode, RightDocumentType rightDocumentTypeSupEqual)
        {
            var sharedRightDocument = await GetSharedRightDocumentByCode(rightDocumentCode);
            return sharedRightDocument != null && sharedRightDocument.RightDocumentType >= rightDocumentTypeSupEqual;
        }

        #endregion Electronic Document Rights

        #region Storage locations

        /// <summary>
        /// Removes every storage location row inside one transaction, under the lock.
        /// </summary>
        public async Task DeleteAllStorageLocationsAsync()
        {
            await Task.Run(() =>
            {
                lock (locker)
                {
                    Database.RunInTransaction(() =>
                    {
                        Database.DeleteAll<BackOfficeStorageLocation>();
                    });
                }
            });
        }

        /// <summary>
        /// A null or empty list returns without starting a task or a transaction.
        /// </summary>
        public async Task DeleteStorageLocationsAsync(IList<string> storageLocationsIds)
        {
            if (storageLocationsIds == null || storageLocationsIds.Count == 0)
                return;

            await Task.Run(() =>
            {
                lock (locker)
                {
                    Database.RunInTransaction(() =>
                    {
                        var count = storageLocationsIds.Count;

                        // Ids are deleted in pages of pageSize, so each DELETE carries a bounded
                        // IN list. For example, with 250 ids and a pageSize of 100, the loop runs
                        // pages 0, 1 and 2 with lengths 100, 100 and 50. The surrounding
                        // transaction makes all pages commit or roll back together.
                        for (int pageIndex = 0; pageIndex * pageSize < count; pageIndex++)
                        {
                            int currentLength = Math.Min(pageSize, count - (pageIndex * pageSize));
                            IEnumerable<string> currentIds = storageLocationsIds.Skip(pageIndex * pageSize).Take(currentLength);

                            Database.Table<BackOfficeStorageLocation>().Delete(x => currentIds.Contains(x.Id));
                        }
                    });
                }
            });
        }

        /// <summary>
        /// Matches Code exactly but case-insensitively, through upper() on both sides. The code is
        /// bound as ?1 rather than spliced into the SQL. A null or empty code returns null without
        /// querying, and FindWithQuery yields null when no row matches.
        /// </summary>
        public async Task<BackOfficeStorageLocation> GetStorageLocationLightByCode(string code)
        {
            if (string.IsNullOrEmpty(code))
                return null;

            return await Task.Run(() =>
            {
                List<string> parameters = new List<string> { code };
                // The table name comes from the backOfficeStorageLocationName field, so only the
                // code value is a bound parameter.
                var query = $" select StorageLocation.*  from {backOfficeStorageLocationName} StorageLocation  ";
                query += " where upper(StorageLocation.Code) = upper(?1)  ";

                lock (locker)
                {
                    try
                    {
                        return Database.FindWithQuery<BackOfficeStorageLocation>(query, parameters.ToArray());
                    }
                    catch (Exception ex)
                    {
                        mvxLog.Trace(ex.Message);
                        mvxLog.Trace(ex.StackTrace);
                        throw;
                    }
                }
            });
        }

        /// <summary>
        /// Returns only the Id column, mapped to ObjectId, ordered case-insensitively by Code. A
        /// null or empty search returns every location.
        /// </summary>
        public async Task<IList<ObjectId>> GetStorageLocationsLightWhere(string search)
        {
            return await Task.Run(() =>
            {
                List<string> parameters = new List<string>();

                var query = $" select StorageLocation.Id  from {backOfficeStorageLocationName} StorageLocation  ";

                if (!string.IsNullOrEmpty(search))
                {
                    // Each '%' and '_' is prefixed with '^', and the LIKE uses escape '^', so
                    // these characters match literally instead of acting as wildcards. For
                    // example, the search "A_1" becomes the pattern "%A^_1%".
                    search = search.Replace("%", "^%");
                    search = search.Replace("_", "^_");

                    parameters.Add($"%{search}%");
                    // Both LIKE tests reuse ?1, so one parameter serves both the Code and the Name
                    // column.
                    query += " where upper(StorageLocation.Code) like upper(?1) escape '^' or upper(StorageLocation.Name) like upper(?1) escape '^' ";
                }

                query += " order by upper(StorageLocation.Code) ";

                lock (locker)
                {
                    try
                    {
                        return Database.Query<ObjectId>(query, parameters.ToArray());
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
        /// Returns every storage location row ordered by Id, read in one query under the lock.
        /// </summary>
        public async Task<IList<BackOfficeStorageLocation>> GetStorageLocationsWithChilds()
        {
            return await Task.Run(() =>
            {
                lock (locker)
                {
                    var result = Database.Table<BackOfficeStorageLocation>()
                        .OrderBy(x => x.Id).ToList();

                    return result;
                }
            });
        }

        /// <summary>
        /// A null or empty id throws before any task starts, unlike the code lookups, which return
        /// null.
        /// </summary>
        public async Task<BackOfficeStorageLocation> GetStorageLocationWithChilds(string id)
        {
            if (string.IsNullOrEmpty(id))
                throw new ArgumentNullException(nameof(id));

            return await Task.Run(() =>
            {
                lock (locker)
                {
                    try
                    {
                        // Get throws InvalidOperationException when no row has this key, which is
                        // mapped to null.
                        var result = Database.Get<BackOfficeStorageLocation>(id);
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
        /// Inserts each location with "or replace", so a row whose primary key already exists is
        /// overwritten instead of failing. A null list throws, and an empty list writes nothing.
        /// </summary>
        public async Task SaveStorageLocationsAsync(IList<BackOfficeStorageLocation> storageLocations)
        {
            if (storageLocations == null)
            {
                throw new ArgumentNullException(nameof(storageLocations));
            }
            
            await Task.Run(() =>
            {
                lock (locker)
                {
                    Database.InsertAll(storageLocations, "or replace");
                }
            });
        }

        #endregion Storage Locations

        #region Stores

        /// <summary>
        /// Body rows are cleared before store rows, inside one transaction, so both deletes commit
        /// or roll back together.
        /// </summary>
        public async Task DeleteAllStoresAsync()
        {
            await Task.Run(() =>
            {
                lock (locker)
                {
                    Database.RunInTransaction(() =>
                    {
                        Database.DeleteAll<BackOfficeStoreBody>();
                        Database.DeleteAll<BackOfficeStore>();
                    });
                }
            });
        }

        /// <summary>
        /// Pages the ids by pageSize, as DeleteStorageLocationsAsync does. For each page it deletes
        /// the body rows by StoreId and then the store rows by Id, all in one transaction.
        /// </summary>
        public async Task DeleteStoresAsync(IList<string> storesIds)
        {
            if (storesIds == null || storesIds.Count == 0)
                return;

            await Task.Run(() =>
            {
                lock (locker)
                {
                    Database.RunInTransaction(() =>
                    {
                        var count = storesIds.Count;

                        for (int pageIndex = 0; pageIndex * pageSize < count; pageIndex++)
                        {
                            int currentLength = Math.Min(pageSize, count - (pageIndex * pageSize));
                            IEnumerable<string> currentIds = storesIds.Skip(pageIndex * pageSize).Take(currentLength);

                            Database.Table<BackOfficeStoreBody>().Delete(x => currentIds.Contains(x.StoreId));
                            Database.Table<BackOfficeStore>().Delete(x => currentIds.Contains(x.Id));
                        }
                    });
                }
            });
        }

        /// <summary>
        /// When refBody is given, the inner join keeps only a store linked to that body, so a store
        /// belonging only to another body gives null.
        /// </summary>
        public async Task<BackOfficeStore> GetStoreLightByCode(string code, string refBody)
        {
            if (string.IsNullOrEmpty(code))
                return null;

            return await Task.Run(() =>
            {
                // refBody always takes slot ?1, as an empty string when null, and code always
                // takes slot ?2. The where clause can therefore use ?2 whether or not the join,
                // the only user of ?1, is appended.
                List<string> parameters = new List<string> { refBody ?? string.Empty };

                var query = $" select Store.*  from {backOfficeStoreName} Store  ";

                if (!string.IsNullOrEmpty(refBody))
                    query += $" join {backOfficeStoreBodyName} body on Store.Id = body.StoreId and body.RefBody = ?1 ";

                parameters.Add(code);
                query += $" where upper(Store.Code) = upper(?2)  ";

                lock (locker)
                {
                    try
                    {
                        return Database.FindWithQuery<BackOfficeStore>(query, parameters.ToArray());
                    }
                    catch (Exception ex)
                    {
                        mvxLog.Trace(ex.Message);
                        mvxLog.Trace(ex.StackTrace);
                        throw;
                    }
                }
            });
        }

        /// <summary>
        /// Builds a store Id search from optional filters, with placeholders and values produced by
        /// the helper from sqlQueryHelperFactory. All collected where parts are combined with
        /// "and".
        /// </summary>
        public async Task<IList<ObjectId>> GetStoreLightWhere(string search, IList<string> bodyIds, bool? stockManagement, string partId)
        {
            return await Task.Run(() =>
            {
                var sqlHelper = sqlQueryHelperFactory.CreateHelper();

                // distinct is needed because the body and stock joins can return one row for each
                // matching body or stock record of the same store.
                string query = $" select distinct store.Id from {backOfficeStoreName} store  ";

                var queryWhereParts = new List<string>();

                IList<string> bodyIdsFiltered = null;

                // Null or empty body ids are dropped. If none remain, the code falls to the branch
                // that only requires some body link.
                if (bodyIds != null && bodyIds.Count > 0)
                    bodyIdsFiltered = bodyIds.Where(x => !string.IsNullOrEmpty(x)).ToList();

                if (bodyIdsFiltered != null && bodyIdsFiltered.Count > 0)
                {
                    // Several bodies are matched through an in-list in the where clause, and a
                    // single body directly in the join condition. Both joins are inner, so a store
                    // without a matching body row drops out.
                    if (bodyIdsFiltered.Count > 1)
                    {
                        var parametersIn = sqlHelper.AddInParameters(bodyIdsFiltered.Cast<object>());
                        query += $" join {backOfficeStoreBodyName} body  on store.Id = body.StoreId ";
                        queryWhereParts.Add($" body.RefBody in {parametersIn} ");
                    }
                    else
                    {
                        query += sqlHelper.AddParameter($" join {backOfficeStoreBodyName} body on store.Id = body.StoreId and body.RefBody = {{0}} ", bodyIdsFiltered[0]);
                    }
                }
                else
                {
                    // Without a body filter, only stores that have at least one body row are
                    // listed.
                    queryWhereParts.Add($" ( store.Id in ( select distinct StoreId from {backOfficeStoreBodyName}) ) ");
                }

                // Either stock filter adds an inner join on the stock table, so a store with no
                // stock row is excluded. The filters below are appended to that join's on clause,
                // not to the where list.
                if (!string.IsNullOrEmpty(partId) || stockManagement != null)
                {
                    query += $" join {backOfficePartStockName} stock on store.Id = stock.StoreId ";

                    if (!string.IsNullOrEmpty(partId))
                        query += sqlHelper.AddParameter($" and stock.PartId = {{0}} ", partId);

                    if (stockManagement != null)
                        query += sqlHelper.AddParameter($" and stock.StockManagement = {{0}} ", stockManagement.Value);
                }

                if (!string.IsNullOrEmpty(search))
                {
                    // The search text is matched against Code or Name through the helper's like
                    // parameters, grouped in parentheses so the "or" does not leak into the other
                    // "and" parts.
                    string queryWherePart = $"( {sqlHelper.AddLikeParameters("store.Code", search)} or {sqlHelper.AddLikeParameters("store.Name", search)} ) ";

                    queryWhereParts.Add(queryWherePart);
                }

                // A single-body filter with no search leaves the where list empty, and then no
                // where keyword is emitted.
                if (queryWhereParts.Count > 0)
                {
                    query += $" where " + string.Join(" and ", queryWhereParts);
                }

                query += $" order by upper(store.Name) ";

                lock (locker)
                {
                    try
                    {
                        // The helper's collected Parameters are passed as the positional values
                        // for the placeholders it generated above.
                        var result = Database.Query<ObjectId>(query, sqlHelper.Parameters.ToArray());
                        return result;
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
        /// Loads all stores ordered by Id and attaches their body rows. A Bodies list that is
        /// already set on a store is reused rather than replaced.
        /// </summary>
        public async Task<IList<BackOfficeStore>> GetStoresWithChilds()
        {
            return await Task.Run(() =>
            {
                lock (locker)
                {
                    var result = Database.Table<BackOfficeStore>()
                        .OrderBy(x => x.Id).ToList();

                    // Merge join: stores and bodies are both read in StoreId/Id order, and a
                    // single enumerator walks the bodies once. This relies on both orderings
                    // agreeing; bodies whose StoreId matches no store are skipped.
                    if (result.Count > 0)
                    {
                        var bodies = Database.Table<BackOfficeStoreBody>()
                            .OrderBy(x => x.StoreId).GetEnumerator();
                        // Positions the enumerator on the first body before the loop. The while
                        // loop below then consumes every body whose StoreId equals the current
                        // store's Id.
                        bodies.MoveNext();

                        foreach (var Store in result)
                        {
                            Store.Bodies = Store.Bodies ?? new List<BackOfficeStoreBody>(); ;
                            SkipUnmatchedChildren(bodies, x => x.StoreId, Store.Id);
                            while (bodies.Current != null && bodies.Current.StoreId == Store.Id)
                            {
                                Store.Bodies.Add(bodies.Current);
                                bodies.MoveNext();
                            }
                        }

                    }
                    return result;
                }
            });
        }

        /// <summary>
        /// Loads one store by primary key and fills Bodies with every body row whose StoreId equals
        /// id. A missing key comes out of Get as InvalidOperationException and becomes null.
        /// </summary>
        public async Task<BackOfficeStore> GetStoreWithChilds(string id)
        {
            if (string.IsNullOrEmpty(id))
                throw new ArgumentNullException(nameof(id));

            return await Task.Run(() =>
            {
                lock (locker)
                {
                    try
                    {
                        var result = Database.Get<BackOfficeStore>(id);
                        if (result != null)
                        {
                            result.Bodies = Database.Table<BackOfficeStoreBody>().Where(x => x.StoreId == id)
                                ?.ToList() ?? new List<BackOfficeStoreBody>();
                        }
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
        /// A null list throws before any work is done.
        /// </summary>
        public async Task SaveStoresAsync(IList<BackOfficeStore> stores)
        {
            if (stores == null)
                throw new ArgumentNullException(nameof(stores));

            var bodies = new List<BackOfficeStoreBody>();
            // Before the write, each body gets StoreId set to its store's Id, so the link holds
            // even if the caller left it unset. Stores with null Bodies contribute no rows.
            foreach (var store in stores)
            {
                if (store.Bodies != null)
                {
                    foreach (var body in store.Bodies)
                        body.StoreId = store.Id;
                    bodies.AddRange(store.Bodies);
                }
            }

            await Task.Run(() =>
            {
                lock (locker)
                {
                    // Stores are inserted first and then all the gathered bodies, both with "or
                    // replace", so existing keys are overwritten.
                    Database.InsertAll(stores, "or replace");
                    Database.InsertAll(bodies, "or replace");
                }
            });
        }

        #endregion Stores

        #region Technicians

        /// <summary>
        /// Deletes all technician body links and then all technicians, inside one transaction.
        /// </summary>
        public async Task DeleteAllTechniciansAsync()
        {
            await Task.Run(() =>
            {
                lock (locker)
                {
                    Database.RunInTransaction(() =>
                    {
                        Database.DeleteAll<BackOfficeTechnicianBody>();
                        Database.DeleteAll<BackOfficeTechnician>();
                    });
                }
            });
        }

        /// <summary>
        /// Paged like the store deletion: for each page, body rows are removed by RefTechnician,
        /// then technician rows by Id.
        /// </summary>
        public async Task DeleteTechniciansAsync(IList<string> techniciansIds)
        {
            if (techniciansIds == null || techniciansIds.Count == 0)
                return;

            await Task.Run(() =>
            {
                lock (locker)
                {
                    Database.RunInTransaction(() =>
                    {
                        var count = techniciansIds.Count;

                        for (int pageIndex = 0; pageIndex * pageSize < count; pageIndex++)
                        {
                            int currentLength = Math.Min(pageSize, count - (pageIndex * pageSize));
                            IEnumerable<string> currentIds = techniciansIds.Skip(pageIndex * pageSize).Take(currentLength);

                            Database.Table<BackOfficeTechnicianBody>().Delete(x => currentIds.Contains(x.RefTechnician));
                            Database.Table<BackOfficeTechnician>().Delete(x => currentIds.Contains(x.Id));
                        }
                    });
                }
            });
        }

        /// <summary>
        /// Same shape as GetStoreLightByCode: refBody fills ?1 (empty if null) and code fills ?2.
        /// The join is added only for a non-empty refBody, and Code is compared case-insensitively.
        /// </summary>
        public async Task<BackOfficeTechnician> GetTechnicianLightByCode(string code, string refBody)
        {
            if (string.IsNullOrEmpty(code))
                return null;

            return await Task.Run(() =>
            {
                List<string> parameters = new List<string> { refBody ?? string.Empty };
                var query = $" select technician.* from {backOfficeTechnicianName} technician ";

                if (!string.IsNullOrEmpty(refBody))
                {
                    query += $" join {backOfficeTechnicianBodyName} body " +
                        $" on technician.Id = body.RefTechnician and body.RefBody = ?1 ";
                }

                parameters.Add(code);
                query += $" where upper(technician.Code) = upper(?2) ";

                lock (locker)
                {
                    try
                    {
                        return Database.FindWithQuery<BackOfficeTechnician>(query, parameters.ToArray());
                    }
                    catch (Exception ex)
                    {
                        mvxLog.Trace(ex.Message);
                        mvxLog.Trace(ex.StackTrace);
                        throw;
                    }
                }
            });
        }

        /// <summary>
        /// Returns technician Ids ordered case-insensitively by LastName, filtered by an optional
        /// name search, an optional body and an optional exclusion list.
        /// </summary>
        public async Task<IList<ObjectId>> GetTechniciansLightWhere(string search, string refBody, List<string> notIn)
        {
            return await Task.Run(() =>
            {
                // Slot 1 always holds refBody, even when it is null. parameterIndex is advanced
                // past it unconditionally, so later placeholders stay aligned with the list
                // whether or not the join uses ?1.
                List<string> parameters = new List<string> { refBody };
                int parameterIndex = 1;

                var query = $" select technician.Id  from {backOfficeTechnicianName} technician ";

                if (!string.IsNullOrEmpty(refBody))
                    query += $" join {backOfficeTechnicianBodyName} body " +
                        $" on technician.Id = body.RefTechnician" +
                        $" and body.RefBody = ?{parameterIndex} ";

                parameterIndex++;

                // A where clause is built only when there is a search, an exclusion list or no
                // refBody. An empty refBody by itself always triggers it, so wheres is never empty
                // when joined below.
                if (!string.IsNullOrEmpty(search) || string.IsNullOrEmpty(refBody)
                    || (notIn != null && notIn.Any()))
                {
                    var wheres = new List<string>();
                    if (!string.IsNullOrEmpty(search))
                    {
                        // Uses the same '^' escaping as the storage location search. One numbered
                        // parameter is tested against both FirstName and LastName.
                        search = search.Replace("%", "^%");
                        search = search.Replace("_", "^_");

                        parameters.Add($"%{search}%");
                        wheres.Add($" ( upper(technician.FirstName) like upper(?{parameterIndex}) escape '^'" +
                               $" or upper(technician.LastName) like upper(?{parameterIndex}) escape '^' ) ");
                        parameterIndex++;
                    }

                    // With no body filter, a technician must still have at least one body row,
                    // which the correlated count subquery checks.
                    if (string.IsNullOrEmpty(refBody))
                    {
                        wheres.Add($" ( select count(body.RefTechnician)" +
                                   $" from {backOfficeTechnicianBodyName} body" +
                                   $" where body.RefTechnician = technician.Id ) > 0");
                    }

                    // Each excluded id gets its own numbered placeholder. For example, search "x",
                    // refBody "B" and notIn ["a","b"] give the parameters ["B", "%x%", "a", "b"],
                    // the search on ?2 and "Technician.Id not in (?3, ?4) ".
                    if (notIn != null && notIn.Any())
                    {
                        var notClause = " Technician.Id not in (";
                        var notFirst = true;
                        var notParameters = string.Empty;
                        foreach (var technicianId in notIn)
                        {
                            if (notFirst)
                                notFirst = false;
                            else
                                notParameters += ", ";
                            notParameters += "?" + parameterIndex;
                            parameterIndex++;
                            parameters.Add(technicianId);
                        }

                        notParameters += ") ";
                        wheres.Add(notClause + notParameters);
                    }

                    query += $" where " + string.Join(" and ", wheres);
                }

                // Ordering is applied after the optional where clause, so the Ids always come back
                // sorted by upper-cased LastName.
                query += $" order by upper(technician.LastName) ";

                lock (locker)
                {
                    try
                    {
                        var result = Database.Query<ObjectId>(query, parameters.ToArray());
                        return result;
                    }
                    catch (Exception ex)
                    {
                        mvxLog.Trace(ex.Message);
                        throw;
                    }
                }
            });
        }

        #endregion Technicians

        #endregion IDBService implementation

        #endregion Public
    }
}
