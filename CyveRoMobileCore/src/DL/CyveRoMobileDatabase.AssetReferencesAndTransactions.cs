/*
 * Stores and loads four kinds of asset reference data (criticalities, families, models and
 * states), each a parent row with a list of child body rows, and adds generic CRUD and transaction
 * helpers over one shared SQLite connection. The asset methods share one shape. Bulk reads load
 * all parents sorted by id and merge in all bodies sorted by parent id in a single pass. Single
 * reads fetch by key and then query that parent's bodies. Saves stamp each body with its parent's
 * id before upserting, and the family, model and state deletes remove bodies and then parents, in
 * pages inside one transaction. Most database calls run inside lock (locker), so one thread at a
 * time uses the connection, and async variants only move that locked synchronous work onto the
 * thread pool.
 */
using System;
using System.IO;
using MvvmCross;
using SQLite;
using System.Linq;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading.Tasks;
using CyveRo.Mobile.Core.Interfaces;
using CyveRo.Mobile.Core.Models;
using CyveRo.Mobile.Core.Helpers;
using DMA.Common.Interfaces;
using System.Collections;
using System.Diagnostics;
using DMA.Common;
using DMA.Common.Helpers;
using DMA.Common.Models;
using DMA.Common.Models.StaticData;
using MvvmCross.Logging;
using System.Reflection;
using BackOfficeAssetCriticality = CyveRo.Mobile.Core.Models.BackOfficeAssetCriticality;
using BackOfficeAssetFamily = CyveRo.Mobile.Core.Models.BackOfficeAssetFamily;
using BackOfficeAssetModel = CyveRo.Mobile.Core.Models.BackOfficeAssetModel;
using BackOfficeAssetState = CyveRo.Mobile.Core.Models.BackOfficeAssetState;
using BackOfficeAssetCriticalityBody = CyveRo.Mobile.Core.Models.BackOfficeAssetCriticalityBody;
using BackOfficeAssetFamilyBody = CyveRo.Mobile.Core.Models.BackOfficeAssetFamilyBody;
using BackOfficeAssetModelBody = CyveRo.Mobile.Core.Models.BackOfficeAssetModelBody;
using BackOfficeAssetStateBody = CyveRo.Mobile.Core.Models.BackOfficeAssetStateBody;

namespace CyveRo.Mobile.Core.DL
{
    public partial class CyveRoMobileDatabase : IDBService
    {
        /// <summary>
        /// Returns every criticality with its Bodies filled, using a sorted merge: parents sorted
        /// by Id and bodies sorted by AssetCriticalityId are walked together, so the body table is
        /// read once rather than queried per parent. Both sorts come from SQLite, so both sides
        /// follow the same string ordering, which the merge depends on. For example, parents [A, B,
        /// C] and bodies with parent ids [A, A, C] give A two bodies, B none (the current body is
        /// C, which does not match), and C one.
        /// </summary>
        public async Task<IList<BackOfficeAssetCriticality>> GetAssetCriticalitiesWithChilds()
        {
            return await Task.Run(() =>
            {
                // The lock covers both table reads and the merge, so no other locked method of
                // this class can write to these tables in between.
                lock (locker)
                {
                    var result = Database.Table<BackOfficeAssetCriticality>().OrderBy(x => x.Id).ToList();

                    // With no parents, the body table is not read and an empty list is returned.
                    if (result.Count > 0)
                    {
                        var itemDetailEnumerator = Database.Table<BackOfficeAssetCriticalityBody>().OrderBy(x => x.AssetCriticalityId).GetEnumerator();
                        // Moves onto the first body. An enumerator starts before its first
                        // element, so without this call Current would not hold a row when the
                        // first parent is matched.
                        itemDetailEnumerator.MoveNext();
                        foreach (var item in result)
                        {
                            // Keeps any list already on the item, so the loop below always has a
                            // list to add to.
                            item.Bodies = item.Bodies ?? new List<BackOfficeAssetCriticalityBody>();
                            // The inner loop consumes every consecutive body whose parent id
                            // equals this item's Id. A body whose parent id sorts before the
                            // current item has no matching parent and is skipped.
                            SkipUnmatchedChildren(itemDetailEnumerator, x => x.AssetCriticalityId, item.Id);
                            for (; itemDetailEnumerator.Current != null && itemDetailEnumerator.Current.AssetCriticalityId == item.Id; itemDetailEnumerator.MoveNext())
                            {
                                item.Bodies.Add(itemDetailEnumerator.Current);
                            }
                        }
                    }

                    return result;
                }
            });
        }

        /// <summary>
        /// Loads one criticality by primary key and attaches every body whose AssetCriticalityId
        /// equals id. A null or empty id is rejected before any work starts.
        /// </summary>
        public async Task<BackOfficeAssetCriticality> GetAssetCriticalityWithChilds(string id)
        {
            if (string.IsNullOrEmpty(id))
                throw new ArgumentNullException(nameof(id));

            return await Task.Run(() =>
            {
                lock (locker)
                {
                    try
                    {
                        // Get throws InvalidOperationException when no row has this key; the catch
                        // below turns that into a null result, so callers see null for an unknown
                        // id.
                        var item = Database.Get<BackOfficeAssetCriticality>(id);
                        if (item != null)
                        {
                            item.Bodies = Database.Table<BackOfficeAssetCriticalityBody>().Where(x => x.AssetCriticalityId == id)?.ToList() ?? new List<BackOfficeAssetCriticalityBody>();
                        }
                        return item;
                    }
                    catch (System.InvalidOperationException)
                    {
                        return null;
                    }
                }
            });
        }

        /// <summary>
        /// Upserts criticalities and their bodies. Each body's AssetCriticalityId is first
        /// overwritten with its parent's Id, so bodies built without a parent link are stored under
        /// the right parent. A null Bodies list counts as empty.
        /// </summary>
        public async Task SaveAssetCriticalitiesAsync(IList<BackOfficeAssetCriticality> assetCriticalities)
        {
            if (assetCriticalities == null)
                throw new ArgumentNullException(nameof(assetCriticalities));

            foreach (var assetCriticality in assetCriticalities)
            {
                if (assetCriticality.Bodies != null)
                {
                    foreach (var body in assetCriticality.Bodies)
                        body.AssetCriticalityId = assetCriticality.Id;
                }
            }

            await Task.Run(() =>
            {
                lock (locker)
                {
                    // Parents and bodies are written by two separate InsertAll calls, each in its
                    // own transaction. With "or replace", a row whose primary key already exists
                    // is overwritten instead of failing. Bodies already stored for a parent but
                    // absent from its Bodies list stay in the table, since nothing here deletes.
                    Database.InsertAll(assetCriticalities, "or replace", runInTransaction: true);
                    Database.InsertAll(assetCriticalities.SelectMany(x => x.Bodies ?? new List<BackOfficeAssetCriticalityBody>()), "or replace", runInTransaction: true);
                }
            });
        }

        /// <summary>
        /// Deletes families and their bodies by id. A null or empty list returns at once, without
        /// taking the lock or opening a transaction.
        /// </summary>
        public async Task DeleteAssetFamiliesAsync(IList<string> assetFamilyIds)
        {
            if (assetFamilyIds == null || assetFamilyIds.Count == 0)
                return;

            await Task.Run(() =>
            {
                lock (locker)
                {
                    // All pages run inside one RunInTransaction call, so the deletes of every page
                    // are applied together as one unit.
                    Database.RunInTransaction(() =>
                    {
                        var totalCount = assetFamilyIds.Count;
                        // Walks the ids in pages of pageSize, which must be positive for the loop
                        // to end. With a pageSize of 100 and 250 ids, i runs 0, 1, 2 and the pages
                        // hold 100, 100 and 50 ids; Math.Min gives the last page its shorter size.
                        for (int i = 0; i * pageSize < totalCount; i++)
                        {
                            var currentPageSize = Math.Min(pageSize, totalCount - (i * pageSize));
                            // sqlite-net turns Contains on this page into an IN list, so each
                            // delete statement carries at most pageSize ids.
                            var currentIds = assetFamilyIds.Skip(i * pageSize).Take(currentPageSize);

                            // Bodies of the page's families are removed first, then the family
                            // rows with the same ids.
                            Database.Table<BackOfficeAssetFamilyBody>()
                                .Delete(x => currentIds.Contains(x.AssetFamilyId));

                            Database.Table<BackOfficeAssetFamily>()
                                .Delete(x => currentIds.Contains(x.Id));
                        }
                    });
                }
            });
        }

        /// <summary>
        /// Same sorted merge as the criticality loader, keyed on AssetFamilyId. A family with no
        /// bodies ends up with an empty list, not null.
        /// </summary>
        public async Task<IList<BackOfficeAssetFamily>> GetAssetFamiliesWithChilds()
        {
            return await Task.Run(() =>
            {
                lock (locker)
                {
                    var result = Database.Table<BackOfficeAssetFamily>().OrderBy(x => x.Id).ToList();

                    if (result.Count > 0)
                    {
                        var itemDetailEnumerator = Database.Table<BackOfficeAssetFamilyBody>().OrderBy(x => x.AssetFamilyId).GetEnumerator();
                        itemDetailEnumerator.MoveNext();
                        foreach (var item in result)
                        {
                            item.Bodies = item.Bodies ?? new List<BackOfficeAssetFamilyBody>();
                            SkipUnmatchedChildren(itemDetailEnumerator, x => x.AssetFamilyId, item.Id);
                            for (; itemDetailEnumerator.Current != null && itemDetailEnumerator.Current.AssetFamilyId == item.Id; itemDetailEnumerator.MoveNext())
                            {
                                item.Bodies.Add(itemDetailEnumerator.Current);
                            }
                        }
                    }

                    return result;
                }
            });
        }

        /// <summary>
        /// Single-family load by primary key; an unknown id yields null rather than an exception,
        /// through the catch below.
        /// </summary>
        public async Task<BackOfficeAssetFamily> GetAssetFamilyWithChilds(string id)
        {
            if (string.IsNullOrEmpty(id))
                throw new ArgumentNullException(nameof(id));

            return await Task.Run(() =>
            {
                lock (locker)
                {
                    try
                    {
                        var item = Database.Get<BackOfficeAssetFamily>(id);
                        if (item != null)
                        {
                            item.Bodies = Database.Table<BackOfficeAssetFamilyBody>().Where(x => x.AssetFamilyId == id)?.ToList() ?? new List<BackOfficeAssetFamilyBody>();
                        }
                        return item;
                    }
                    catch (System.InvalidOperationException)
                    {
                        return null;
                    }
                }
            });
        }

        /// <summary>
        /// Stamps each body's AssetFamilyId from its parent, then upserts parents and bodies in two
        /// InsertAll calls, each in its own transaction. A null list throws, and an empty list
        /// writes nothing.
        /// </summary>
        public async Task SaveAssetFamiliesAsync(IList<BackOfficeAssetFamily> assetFamilies)
        {
            if (assetFamilies == null)
                throw new ArgumentNullException(nameof(assetFamilies));

            foreach (var assetFamily in assetFamilies)
            {
                if (assetFamily.Bodies != null)
                {
                    foreach (var body in assetFamily.Bodies)
                        body.AssetFamilyId = assetFamily.Id;
                }
            }

            await Task.Run(() =>
            {
                lock (locker)
                {
                    Database.InsertAll(assetFamilies, "or replace", runInTransaction: true);
                    Database.InsertAll(assetFamilies.SelectMany(x => x.Bodies ?? new List<BackOfficeAssetFamilyBody>()), "or replace", runInTransaction: true);
                }
            });
        }

        /// <summary>
        /// Paged delete of models and their model bodies, following the same steps and the same
        /// pageSize rule as DeleteAssetFamiliesAsync.
        /// </summary>
        public async Task DeleteAssetModelsAsync(IList<string> assetModelIds)
        {
            if (assetModelIds == null || assetModelIds.Count == 0)
                return;

            await Task.Run(() =>
            {
                lock (locker)
                {
                    Database.RunInTransaction(() =>
                    {
                        var totalCount = assetModelIds.Count;
                        for (int i = 0; i * pageSize < totalCount; i++)
                        {
                            var currentPageSize = Math.Min(pageSize, totalCount - (i * pageSize));
                            var currentIds = assetModelIds.Skip(i * pageSize).Take(currentPageSize);

                            Database.Table<BackOfficeAssetModelBody>()
                                .Delete(x => currentIds.Contains(x.AssetModelId));

                            Database.Table<BackOfficeAssetModel>()
                                .Delete(x => currentIds.Contains(x.Id));
                        }
                    });
                }
            });
        }

        /// <summary>
        /// Sorted merge of models with bodies ordered by AssetModelId; the body table is skipped
        /// when there are no models.
        /// </summary>
        public async Task<IList<BackOfficeAssetModel>> GetAssetModelsWithChilds()
        {
            return await Task.Run(() =>
            {
                lock (locker)
                {
                    var result = Database.Table<BackOfficeAssetModel>().OrderBy(x => x.Id).ToList();

                    if (result.Count > 0)
                    {
                        var itemDetailEnumerator = Database.Table<BackOfficeAssetModelBody>().OrderBy(x => x.AssetModelId).GetEnumerator();
                        itemDetailEnumerator.MoveNext();
                        foreach (var item in result)
                        {
                            item.Bodies = item.Bodies ?? new List<BackOfficeAssetModelBody>();
                            SkipUnmatchedChildren(itemDetailEnumerator, x => x.AssetModelId, item.Id);
                            for (; itemDetailEnumerator.Current != null && itemDetailEnumerator.Current.AssetModelId == item.Id; itemDetailEnumerator.MoveNext())
                            {
                                item.Bodies.Add(itemDetailEnumerator.Current);
                            }
                        }
                    }

                    return result;
                }
            });
        }

        /// <summary>
        /// Loads one model and its bodies. Get's InvalidOperationException for a missing key
        /// becomes a null result.
        /// </summary>
        public async Task<BackOfficeAssetModel> GetAssetModelWithChilds(string id)
        {
            if (string.IsNullOrEmpty(id))
                throw new ArgumentNullException(nameof(id));

            return await Task.Run(() =>
            {
                lock (locker)
                {
                    try
                    {
                        var item = Database.Get<BackOfficeAssetModel>(id);
                        if (item != null)
                        {
                            item.Bodies = Database.Table<BackOfficeAssetModelBody>().Where(x => x.AssetModelId == id)?.ToList() ?? new List<BackOfficeAssetModelBody>();
                        }
                        return item;
                    }
                    catch (System.InvalidOperationException)
                    {
                        return null;
                    }
                }
            });
        }

        /// <summary>
        /// Links each body to its model through AssetModelId before the two upserts. Existing rows
        /// with the same primary key are replaced.
        /// </summary>
        public async Task SaveAssetModelsAsync(IList<BackOfficeAssetModel> assetModels)
        {
            if (assetModels == null)
                throw new ArgumentNullException(nameof(assetModels));

            foreach (var assetModel in assetModels)
            {
                if (assetModel.Bodies != null)
                {
                    foreach (var body in assetModel.Bodies)
                        body.AssetModelId = assetModel.Id;
                }
            }

            await Task.Run(() =>
            {
                lock (locker)
                {
                    Database.InsertAll(assetModels, "or replace", runInTransaction: true);
                    Database.InsertAll(assetModels.SelectMany(x => x.Bodies ?? new List<BackOfficeAssetModelBody>()), "or replace", runInTransaction: true);
                }
            });
        }

        /// <summary>
        /// Paged delete of states and their bodies inside one transaction, bodies first within each
        /// page.
        /// </summary>
        public async Task DeleteAssetStatesAsync(IList<string> assetStateIds)
        {
            if (assetStateIds == null || assetStateIds.Count == 0)
                return;

            await Task.Run(() =>
            {
                lock (locker)
                {
                    Database.RunInTransaction(() =>
                    {
                        var totalCount = assetStateIds.Count;
                        for (int i = 0; i * pageSize < totalCount; i++)
                        {
                            var currentPageSize = Math.Min(pageSize, totalCount - (i * pageSize));
                            var currentIds = assetStateIds.Skip(i * pageSize).Take(currentPageSize);

                            Database.Table<BackOfficeAssetStateBody>()
                                .Delete(x => currentIds.Contains(x.AssetStateId));

                            Database.Table<BackOfficeAssetState>()
                                .Delete(x => currentIds.Contains(x.Id));
                        }
                    });
                }
            });
        }

        /// <summary>
        /// Sorted merge of states with bodies ordered by AssetStateId, in the same way as the other
        /// three bulk loaders.
        /// </summary>
        public async Task<IList<BackOfficeAssetState>> GetAssetStatesWithChilds()
        {
            return await Task.Run(() =>
            {
                lock (locker)
                {
                    var result = Database.Table<BackOfficeAssetState>().OrderBy(x => x.Id).ToList();

                    if (result.Count > 0)
                    {
                        var itemDetailEnumerator = Database.Table<BackOfficeAssetStateBody>().OrderBy(x => x.AssetStateId).GetEnumerator();
                        itemDetailEnumerator.MoveNext();
                        foreach (var item in result)
                        {
                            item.Bodies = item.Bodies ?? new List<BackOfficeAssetStateBody>();
                            SkipUnmatchedChildren(itemDetailEnumerator, x => x.AssetStateId, item.Id);
                            for (; itemDetailEnumerator.Current != null && itemDetailEnumerator.Current.AssetStateId == item.Id; itemDetailEnumerator.MoveNext())
                            {
                                item.Bodies.Add(itemDetailEnumerator.Current);
                            }
                        }
                    }

                    return result;
                }
            });
        }

        /// <summary>
        /// Loads one state and its bodies; a null or empty id throws before the task starts, and an
        /// unknown id gives null.
        /// </summary>
        public async Task<BackOfficeAssetState> GetAssetStateWithChilds(string id)
        {
            if (string.IsNullOrEmpty(id))
                throw new ArgumentNullException(nameof(id));

            return await Task.Run(() =>
            {
                lock (locker)
                {
                    try
                    {
                        var item = Database.Get<BackOfficeAssetState>(id);
                        if (item != null)
                        {
                            item.Bodies = Database.Table<BackOfficeAssetStateBody>().Where(x => x.AssetStateId == id)?.ToList() ?? new List<BackOfficeAssetStateBody>();
                        }
                        return item;
                    }
                    catch (System.InvalidOperationException)
                    {
                        return null;
                    }
                }
            });
        }

        /// <summary>
        /// Stamps AssetStateId on every body from its parent state, then upserts states and bodies
        /// in that order.
        /// </summary>
        public async Task SaveAssetStatesAsync(IList<BackOfficeAssetState> assetStates)
        {
            if (assetStates == null)
                throw new ArgumentNullException(nameof(assetStates));

            foreach (var assetState in assetStates)
            {
                if (assetState.Bodies != null)
                {
                    foreach (var body in assetState.Bodies)
                        body.AssetStateId = assetState.Id;
                }
            }

            await Task.Run(() =>
            {
                lock (locker)
                {
                    Database.InsertAll(assetStates, "or replace", runInTransaction: true);
                    Database.InsertAll(assetStates.SelectMany(x => x.Bodies ?? new List<BackOfficeAssetStateBody>()), "or replace", runInTransaction: true);
                }
            });
        }

        /// <summary>
        /// Builds the shared connection from the factory at dbPath.DBPath and prepares logging.
        /// fact and dbPath are null-checked. mvxLogProvider is used directly, and the culture and
        /// query-helper services are only stored.
        /// </summary>
        public CyveRoMobileDatabase(IGMSqliteFactory fact, IAppGMPath dbPath, IMvxLogProvider mvxLogProvider, ICultureAndGlobalizationService cultureAndGlobalizationService, ISqlQueryHelperFactory sqlQueryHelperFactory)
        {
            if (fact == null)
                throw new ArgumentNullException(nameof(fact));
            if (dbPath == null)
                throw new ArgumentNullException(nameof(dbPath));

            mvxLog = mvxLogProvider.GetLogFor(this.GetType().Name);

            this.cultureAndGlobalizationService = cultureAndGlobalizationService;
            this.sqlQueryHelperFactory = sqlQueryHelperFactory;

            Database = fact.Create(dbPath.DBPath);
            // Sets the connection's StoreTimeSpanAsTicks property to true through reflection, so
            // TimeSpan values are stored as tick counts.
            Database.GetType().GetProperty("StoreTimeSpanAsTicks").SetValue(Database, true, null);
            // Routes SQL trace text to this class's log at trace level. Trace is set to false, so
            // nothing is written until tracing is switched on.
            Database.Tracer = new Action<string>(trace => mvxLog.Trace(trace));
            Database.Trace = false;
        }

        /// <summary>
        /// The single connection that every member uses; most access to it below is made under
        /// locker.
        /// </summary>
        protected SQLiteConnection Database { get; set; }

        /// <summary>
        /// Commits the open transaction, if there is one; when none is open it does nothing. It
        /// pairs with StartTransaction.
        /// </summary>
        public void Commit()
        {
            lock (locker)
            {
                if (Database.IsInTransaction)
                    Database.Commit();
            }
        }

        /// <summary>
        /// Rolls back the open transaction, if there is one. This undoes every write made since
        /// StartTransaction, including SaveItem calls that joined it.
        /// </summary>
        public void RollBack()
        {
            lock (locker)
            {
                if (Database.IsInTransaction)
                    Database.Rollback();
            }
        }

        public IDisposable GetTranscientDebug()
        {
            return new DbTransientDebug(Database);
        }

        /// <summary>
        /// Opens a transaction unless one is already open, so these calls do not nest: a second
        /// StartTransaction does nothing, and a single Commit or RollBack ends the whole unit.
        /// </summary>
        public void StartTransaction()
        {
            lock (locker)
            {
                if (!Database.IsInTransaction)
                    Database.BeginTransaction();
            }
        }

        /// <summary>
        /// Removes every row of T's table in one call, under the lock.
        /// </summary>
        public void DeleteAll<T>()
        {
            lock (locker)
            {
                Database.DeleteAll<T>();
            }
        }

        /// <summary>
        /// Runs DeleteAll on the thread pool; the lock is taken inside DeleteAll.
        /// </summary>
        public async Task DeleteAllAsync<T>()
        {
            await Task.Run(new Action(DeleteAll<T>));
        }

        /// <summary>
        /// Deletes the row whose primary key equals id and returns the number of rows deleted,
        /// which is 0 when none matched.
        /// </summary>
        public int DeleteItem<T>(string id) where T : class, new()
        {
            lock (locker)
            {
                return Database.Delete<T>(id);
            }
        }

        /// <summary>
        /// Deletes the row matching the primary key read from item.
        /// </summary>
        public void DeleteItem<T>(T item) where T : class, new()
        {
            lock (locker)
            {
                Database.Delete(item);
            }
        }

        public async Task DeleteItemAsync<T>(string id) where T : class, new()
        {
            await Task.Run(() => { DeleteItem<T>(id); });
        }

        public async Task DeleteItemAsync<T>(T item) where T : class, new()
        {
            await Task.Run(() => { DeleteItem<T>(item); });
        }

        /// <summary>
        /// Deletes each item with its own statement and opens no transaction. A failure part-way
        /// therefore leaves earlier items deleted unless the caller has opened one with
        /// StartTransaction. A null list does nothing.
        /// </summary>
        public void DeleteItems<T>(List<T> items) where T : class, new()
        {
            if (items != null)
            {
                lock (locker)
                {
                    try
                    {
                        foreach (var t in items)
                            Database.Delete(t);
                    }
                    catch (System.Exception)
                    {
                        throw;
                    }
                }
            }
        }

        public async Task DeleteItemsAsync<T>(List<T> items) where T : class, new()
        {
            await Task.Run(() => { DeleteItems<T>(items); });
        }

        /// <summary>
        /// Holds the lock across the whole loop. DeleteItem takes the same lock again, which works
        /// because a C# lock can be re-entered by the thread that holds it. ids must not be null.
        /// </summary>
        public async Task DeleteItemsAsync<T>(IList<string> ids) where T : class, IBusinessEntity, new()
        {
            await Task.Run(() =>
            {
                lock (locker)
                foreach (var id in ids)
                    DeleteItem<T>(id);
            });
        }

        /// <summary>
        /// Returns the row with primary key id, or null when none exists: Get throws
        /// InvalidOperationException for a missing key, and the catch maps it to default(T), which
        /// is null for a class.
        /// </summary>
        public T GetItem<T>(string id) where T : class, new()
        {
            lock (locker)
            {
                var result = default(T);
                try
                {
                    result = Database.Get<T>(id);
                }
                catch (System.InvalidOperationException)
                {
                    result = default(T);
                }
                return result;
            }
        }

        /// <summary>
        /// Runs GetItem on the thread pool, so a missing row also arrives as null here.
        /// </summary>
        public async Task<T> GetItemAsync<T>(string id) where T : class, new()
        {
            return await Task.Run(() => GetItem<T>(id));
        }

        /// <summary>
        /// Loads every row of T's table into a new list; any exception is passed on to the caller.
        /// </summary>
        public List<T> GetItems<T>() where T : class, new()
        {
            lock (locker)
            {
                List<T> lista = null;

                try
                {
                    lista = Database.Table<T>().Select(i => i).ToList();
                }
                catch (System.Exception)
                {
                    lista = new List<T>();
                    throw;
                }

                return lista;
            }
        }

        public async Task<List<T>> GetItemsAsync<T>() where T : class, new()
        {
            return await Task.Run(new Func<List<T>>(GetItems<T>));
        }

        /// <summary>
        /// Counts the rows in the database without loading them.
        /// </summary>
        public int GetItemsCount<T>() where T : class, new()
        {
            lock (locker)
            {
                return Database.Table<T>().Count();
            }
        }

        /// <summary>
        /// sqlite-net translates the predicate into SQL, so matching rows are counted in the
        /// database rather than loaded and filtered in memory.
        /// </summary>
        public int GetItemsCountWhere<T>(Expression<Func<T, bool>> whereClause) where T : class, new()
        {
            lock (locker)
            {
                return Database.Table<T>().Count(whereClause);
            }
        }

        /// <summary>
        /// Returns every row that matches the predicate; the result is an empty list when none
        /// match.
        /// </summary>
        public IList<T> GetItemsWhere<T>(Expression<Func<T, bool>> whereClause) where T : class, new()
        {
            lock (locker)
            {
                return Database.Table<T>().Where(whereClause).ToList();
            }
        }

        public async Task<IList<T>> GetItemsWhereAsync<T>(Expression<Func<T, bool>> whereClause) where T : class, new()
        {
            return await Task.Run(() => GetItemsWhere<T>(whereClause));
        }


        /// <summary>
        /// Returns the first matching row, or null when none match.
        /// </summary>
        public T GetItemWhere<T>(Expression<Func<T, bool>> whereClause) where T : class, new()
        {
            lock (locker)
            {
                return Database.Table<T>().FirstOrDefault(whereClause);
            }
        }

        public async Task<T> GetItemWhereAsync<T>(Expression<Func<T, bool>> whereClause) where T : class, new()
        {
            return await Task.Run(() => GetItemWhere<T>(whereClause));
        }

        /// <summary>
        /// Each clause narrows the query further, so a returned row must satisfy all of them; an
        /// empty sequence of clauses returns every row.
        /// </summary>
        public List<TObject> GetWheres<TObject>(IEnumerable<Expression<Func<TObject, bool>>> whereClauses)
            where TObject : class, new()
        {
            var query = Database.Table<TObject>();
            foreach (var whereClause in whereClauses)
                query = query.Where(whereClause);

            return query.ToList();
        }

        /// <summary>
        /// Inserts or replaces item by primary key. With no transaction open, it wraps the write in
        /// its own. Inside one opened by StartTransaction, it writes directly, so the row stays
        /// pending until Commit and is undone by RollBack.
        /// </summary>
        public void SaveItem<T>(T item) where T : class, new()
        {
            lock (locker)
            {
                if (!Database.IsInTransaction)
                    Database.RunInTransaction(() => Database.InsertOrReplace(item));
                else
                    Database.InsertOrReplace(item);
            }
        }

        /// <summary>
        /// Runs SaveItem on the thread pool; locking and transaction handling happen inside
        /// SaveItem.
        /// </summary>
        public async Task SaveItemAsync<T>(T item) where T : class, new()
        {
            await Task.Run(() => SaveItem<T>(item));
        }
    }
}
