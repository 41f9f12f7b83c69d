/*
 * Reads and writes back-office assets and asset brands, with their child rows, in the local SQLite
 * database, and deletes asset brands and asset criticalities by id. Every database step runs on a
 * worker thread through Task.Run and holds the shared locker, so these calls are serialized with
 * each other and with any other member that takes the same lock. The list readers sort parents and
 * children by the same key and merge them in one forward pass instead of querying per parent. The
 * single readers query each child table by the parent id. Saves first copy each parent id into its
 * children, then insert-or-replace parents before children.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using MvvmCross;
using MvvmCross.Logging;
using SQLite;

using CyveRo.Mobile.Core.Exceptions;
using CyveRo.Mobile.Core.Helpers;
using CyveRo.Mobile.Core.Interfaces;
using CyveRo.Mobile.Core.Models;

namespace CyveRo.Mobile.Core.DL
{
    public partial class CyveRoMobileDatabase : IDBService
    {
        /// <summary>
        /// Returns only assets that have at least one meter input or measure input, each filled
        /// with bodies, files, meters, meter inputs, measures and measure inputs. An asset with no
        /// input is never returned, and an empty list comes back when both input tables are empty.
        /// </summary>
        public async Task<IList<BackOfficeAsset>> GetAssetsWithInputs()
        {
            return await Task.Run(() =>
            {
                lock (locker)
                {
                    // Unlike the other child tables, the inputs are loaded whole and kept in
                    // memory, so their enumerators carry over from one page to the next rather
                    // than being re-queried per page.
                    var meterInputs = Database.Table<BackOfficeAssetMeterInput>().OrderBy(x => x.AssetId).ToList();
                    var meterInputsEnumerator = meterInputs.GetEnumerator();

                    var measureInputs = Database.Table<BackOfficeAssetMeasureInput>().OrderBy(x => x.AssetId).ToList();
                    var measureInputsEnumerator = measureInputs.GetEnumerator();

                    var result = new List<BackOfficeAsset>();
                    if (meterInputs.Count > 0 || measureInputs.Count > 0)
                    {
                        // Sorting the ids ordinally lets pages walk assets in ascending order,
                        // matching the string.CompareOrdinal test used to skip inputs further
                        // down.
                        var assetIds = meterInputs.Select(x => x.AssetId).Union(measureInputs.Select(x => x.AssetId)).Distinct().OrderBy(x => x, StringComparer.Ordinal).ToList();
                        var assetIdsCount = assetIds.Count();

                        // The input enumerators are moved onto their first element once, before
                        // any page. For an empty list MoveNext returns false and Current stays
                        // null, so the matching loops for it never run.
                        meterInputsEnumerator.MoveNext();
                        measureInputsEnumerator.MoveNext();
                        // Pages split the ids into chunks of pageSize. With 250 ids and a pageSize
                        // of 100, pages 0, 1 and 2 take 100, 100 and 50 ids, and page 3 stops
                        // because 300 is not below 250.
                        for (var page = 0; page * pageSize < assetIdsCount; page++)
                        {
                            var curPageSize = Math.Min(pageSize, assetIdsCount - (page * pageSize));
                            var currentIds = assetIds.Skip(page * pageSize).Take(curPageSize);

                            // Each page queries assets and four child tables only for its own ids.
                            // All five are ordered by asset id so the children can be merged with
                            // the assets in one pass.
                            var assets = Database.Table<BackOfficeAsset>()
                                .Where(x => currentIds.Contains(x.Id))
                                .OrderBy(x => x.Id);
                            var bodiesEnumerator = Database.Table<BackOfficeAssetBody>()
                                .Where(x => currentIds.Contains(x.AssetId))
                                .OrderBy(x => x.AssetId).GetEnumerator();
                            var filesEnumerator = Database.Table<BackOfficeAssetFile>()
                                .Where(x => currentIds.Contains(x.AssetId))
                                .OrderBy(x => x.AssetId).GetEnumerator();

                            var metersEnumerator = Database.Table<BackOfficeAssetMeter>()
                                .Where(x => currentIds.Contains(x.AssetId))
                                .OrderBy(x => x.AssetId).GetEnumerator();

                            var measuresEnumerator = Database.Table<BackOfficeAssetMeasure>()
                                .Where(x => currentIds.Contains(x.AssetId))
                                .OrderBy(x => x.AssetId).GetEnumerator();

                            // An id that came from an input but has no asset row produces no
                            // asset, and a page with no asset rows is skipped entirely.
                            if (assets.Count() > 0)
                            {
                                // Each child enumerator is moved onto its first row before the
                                // merge. The merge loops below treat a null Current as the end of
                                // that sequence.
                                bodiesEnumerator.MoveNext();
                                filesEnumerator.MoveNext();
                                metersEnumerator.MoveNext();
                                measuresEnumerator.MoveNext();

                                foreach (var asset in assets)
                                {
                                    // A list already present on the model is kept, and otherwise
                                    // an empty one is set, so callers never see null child lists.
                                    asset.Bodies = asset.Bodies ?? new List<BackOfficeAssetBody>();
                                    // Bodies are taken while their AssetId equals the current
                                    // asset. Correct grouping depends on bodies and assets
                                    // arriving in the same id order.
                                    while (bodiesEnumerator.Current != null && bodiesEnumerator.Current.AssetId == asset.Id)
                                    {
                                        asset.Bodies.Add(bodiesEnumerator.Current);
                                        bodiesEnumerator.MoveNext();
                                    }

                                    asset.Files = asset.Files ?? new List<BackOfficeAssetFile>();
                                    while (filesEnumerator.Current != null && filesEnumerator.Current.AssetId == asset.Id)
                                    {
                                        asset.Files.Add(filesEnumerator.Current);
                                        filesEnumerator.MoveNext();
                                    }

                                    asset.Meters = asset.Meters ?? new List<BackOfficeAssetMeter>();
                                    while (metersEnumerator.Current != null && metersEnumerator.Current.AssetId == asset.Id)
                                    {
                                        asset.Meters.Add(metersEnumerator.Current);
                                        metersEnumerator.MoveNext();
                                    }

                                    // Inputs span all pages, so inputs whose AssetId sorts
                                    // ordinally before this asset are skipped first. With inputs
                                    // for "A", "B" and "C" and an asset row only for "B", the loop
                                    // at "B" drops "A", takes "B" and leaves "C" for a later
                                    // asset.
                                    asset.MeterInputs = asset.MeterInputs ?? new List<BackOfficeAssetMeterInput>();
                                    while (meterInputsEnumerator.Current != null && string.CompareOrdinal(meterInputsEnumerator.Current.AssetId, asset.Id) < 0) meterInputsEnumerator.MoveNext();
                                    while (meterInputsEnumerator.Current != null && meterInputsEnumerator.Current.AssetId == asset.Id)
                                    {
                                        // FromDB is applied with cultureAndGlobalizationService to
                                        // each input before it is attached, as GetAssetWithChilds
                                        // also does.
                                        meterInputsEnumerator.Current.FromDB(cultureAndGlobalizationService);
                                        asset.MeterInputs.Add(meterInputsEnumerator.Current);
                                        meterInputsEnumerator.MoveNext();
                                    }

                                    asset.Measures = asset.Measures ?? new List<BackOfficeAssetMeasure>();
                                    while (measuresEnumerator.Current != null && measuresEnumerator.Current.AssetId == asset.Id)
                                    {
                                        asset.Measures.Add(measuresEnumerator.Current);
                                        measuresEnumerator.MoveNext();
                                    }

                                    // The same ordinal skip as for meter inputs, applied here to
                                    // the measure inputs.
                                    asset.MeasureInputs = asset.MeasureInputs ?? new List<BackOfficeAssetMeasureInput>();
                                    while (measureInputsEnumerator.Current != null && string.CompareOrdinal(measureInputsEnumerator.Current.AssetId, asset.Id) < 0) measureInputsEnumerator.MoveNext();
                                    while (measureInputsEnumerator.Current != null && measureInputsEnumerator.Current.AssetId == asset.Id)
                                    {
                                        measureInputsEnumerator.Current.FromDB(cultureAndGlobalizationService);
                                        asset.MeasureInputs.Add(measureInputsEnumerator.Current);
                                        measureInputsEnumerator.MoveNext();
                                    }

                                    // Results are in page order, and within a page in the Id order
                                    // of the asset query.
                                    result.Add(asset);
                                }
                            }
                        }
                    }

                    return result;
                }
            });
        }

        /// <summary>
        /// Loads one asset and all six child lists by separate queries on the asset id. A null or
        /// empty id throws ArgumentNullException before any database work starts.
        /// </summary>
        public async Task<BackOfficeAsset> GetAssetWithChilds(string id)
        {
            if (string.IsNullOrEmpty(id)) throw new ArgumentNullException(nameof(id));

            return await Task.Run(() =>
            {
                lock (locker)
                {
                    BackOfficeAsset asset;
                    try
                    {
                        // If the lookup or a child query throws InvalidOperationException, the
                        // catch below turns it into a null result instead of an exception.
                        asset = Database.Get<BackOfficeAsset>(id);
                        if (asset != null)
                        {
                            asset.Bodies = Database.Table<BackOfficeAssetBody>().Where(x => x.AssetId == id)?.ToList() ?? new List<BackOfficeAssetBody>();
                            asset.Files = Database.Table<BackOfficeAssetFile>().Where(x => x.AssetId == id)?.ToList() ?? new List<BackOfficeAssetFile>();
                            asset.Meters = Database.Table<BackOfficeAssetMeter>().Where(x => x.AssetId == id)?.ToList() ?? new List<BackOfficeAssetMeter>();
                            asset.Measures = Database.Table<BackOfficeAssetMeasure>().Where(x => x.AssetId == id)?.ToList() ?? new List<BackOfficeAssetMeasure>();

                            asset.MeterInputs = Database.Table<BackOfficeAssetMeterInput>().Where(x => x.AssetId == id)?.ToList() ?? new List<BackOfficeAssetMeterInput>();
                            asset.MeasureInputs = Database.Table<BackOfficeAssetMeasureInput>().Where(x => x.AssetId == id)?.ToList() ?? new List<BackOfficeAssetMeasureInput>();

                            // Only the meter and measure inputs get FromDB. Bodies, files, meters
                            // and measures are returned exactly as read.
                            foreach (var meterInput in asset.MeterInputs)
                            {
                                meterInput.FromDB(cultureAndGlobalizationService);
                            }

                            foreach (var measureInput in asset.MeasureInputs)
                            {
                                measureInput.FromDB(cultureAndGlobalizationService);
                            }
                        }
                    }
                    catch (InvalidOperationException)
                    {
                        asset = null;
                    }

                    return asset;
                }
            });
        }
                       
        /// <summary>
        /// True when the meter table or the measure table has at least one row for the asset. The
        /// table names come from backOfficeAssetMeterName and backOfficeAssetMeasureName.
        /// </summary>
        public async Task<bool> IsAssetHasMeterOrMeasure(string assetId)
        {
            return await Task.Run(() =>
            {
                // Both ? placeholders are bound to assetId in order, one for each side of the
                // UNION. The query text is built before the lock is taken.
                var query = " select distinct AssetId from " + backOfficeAssetMeterName + " where AssetId = ? "
                + "UNION select distinct AssetId from " + backOfficeAssetMeasureName + " where AssetId = ? ";
                lock (locker)
                {
                    try {
                        var result = Database.Query<ObjectId>(query, assetId, assetId);

                        return result.Count() > 0;
                    }
                    catch (Exception ex) {
                        // Any failure is written at trace level and rethrown unchanged to the
                        // caller.
                        mvxLog.Trace(ex.Message);
                        throw;
                    }
                }
            });
        }

        /// <summary>
        /// Throws on a null list. An empty list still runs all seven inserts with nothing to write.
        /// </summary>
        public async Task SaveAssetsAsync(IList<BackOfficeAsset> assets)
        {
            if (assets == null) throw new ArgumentNullException(nameof(assets));

            // Each child's AssetId is set from its parent before writing, so children are linked
            // even when the caller left the field unset. This changes the caller's objects, and it
            // happens outside the lock.
            foreach (var asset in assets)
            {
                if (asset.Bodies != null)
                {
                    foreach (var body in asset.Bodies) body.AssetId = asset.Id;
                }

                if (asset.Files != null)
                {
                    foreach (var file in asset.Files) file.AssetId = asset.Id;
                }

                if (asset.Measures != null)
                {
                    foreach (var measure in asset.Measures) measure.AssetId = asset.Id;
                }

                if (asset.MeasureInputs != null)
                {
                    foreach (var measureInput in asset.MeasureInputs) measureInput.AssetId = asset.Id;
                }

                if (asset.Meters != null)
                {
                    foreach (var meter in asset.Meters) meter.AssetId = asset.Id;
                }

                if (asset.MeterInputs != null)
                {
                    foreach (var meter in asset.MeterInputs) meter.AssetId = asset.Id;
                }
            }

            // Each InsertAll runs in its own transaction, so the seven writes are not one atomic
            // unit. Insert-or-replace never deletes, so child rows missing from the new lists stay
            // in the database.
            await Task.Run(() =>
                {
                    lock (locker)
                    {
                        // Assets are written first, then each kind of child flattened across all
                        // assets. Parents with a null child list add nothing to that child table.
                        Database.InsertAll(assets, "or replace", true);

                        Database.InsertAll(assets.Where(x => x.Bodies != null).SelectMany(x => x.Bodies), "or replace", true);

                        Database.InsertAll(assets.Where(x => x.Files != null).SelectMany(x => x.Files), "or replace", true);

                        Database.InsertAll(assets.Where(x => x.Meters != null).SelectMany(x => x.Meters), "or replace", true);

                        Database.InsertAll(assets.Where(x => x.MeterInputs != null).SelectMany(x => x.MeterInputs), "or replace", true);

                        Database.InsertAll(assets.Where(x => x.Measures != null).SelectMany(x => x.Measures), "or replace", true);

                        Database.InsertAll(assets.Where(x => x.MeasureInputs != null).SelectMany(x => x.MeasureInputs), "or replace", true);
                    }
                });
        }

        /// <summary>
        /// A null or empty list returns without touching the database.
        /// </summary>
        public async Task DeleteAssetBrandsAsync(IList<string> assetBrandsIds)
        {
            if (assetBrandsIds == null || assetBrandsIds.Count == 0) return;

            await Task.Run(() =>
                {
                    lock (locker)
                    {
                        // All pages run in one transaction, so either every matching brand and
                        // body row goes or none do.
                        Database.RunInTransaction(() =>
                        {
                            var assetBrandIdsCount = assetBrandsIds.Count;
                            for (var page = 0; page * pageSize < assetBrandIdsCount; page++)
                            {
                                // Paging keeps each Contains filter to at most pageSize ids. A
                                // last partial page takes the remainder, for example 30 ids when
                                // 130 remain after a page of 100.
                                var curPageSize = Math.Min(pageSize, assetBrandIdsCount - (page * pageSize));
                                var currentIds = assetBrandsIds.Skip(page * pageSize).Take(curPageSize);

                                // Within each page, bodies are deleted before their brands.
                                Database.Table<BackOfficeAssetBrandBody>().Delete(x => currentIds.Contains(x.AssetBrandId));
                                Database.Table<BackOfficeAssetBrand>().Delete(x => currentIds.Contains(x.Id));
                            }
                        });
                    }
                });
        }

        /// <summary>
        /// Returns every brand ordered by Id, each with a non-null Bodies list. When the brand
        /// table is empty, the body table is never read.
        /// </summary>
        public async Task<IList<BackOfficeAssetBrand>> GetAssetBrandsWithChilds()
        {
            return await Task.Run(() =>
            {
                lock (locker)
                {
                    var assetBrands = Database.Table<BackOfficeAssetBrand>().OrderBy(x => x.Id).ToList();
                    if (assetBrands.Count > 0)
                    { 
                        // Bodies are ordered by AssetBrandId so that one enumerator, advanced
                        // forward only, can hand each brand its bodies in turn.
                        var bodiesEnumerator = Database.Table<BackOfficeAssetBrandBody>().OrderBy(x => x.AssetBrandId).GetEnumerator();
                        bodiesEnumerator.MoveNext();

                        foreach (var assetBrand in assetBrands)
                        {
                            assetBrand.Bodies = assetBrand.Bodies ?? new List<BackOfficeAssetBrandBody>();

                            // A body whose AssetBrandId sorts before the current brand has no
                            // brand and is skipped.
                            SkipUnmatchedChildren(bodiesEnumerator, x => x.AssetBrandId, assetBrand.Id);
                            // Matching bodies are consumed until a different brand id or the end
                            // is reached. Bodies whose brand id sorts after the last brand are
                            // never read.
                            while (bodiesEnumerator.Current != null && bodiesEnumerator.Current.AssetBrandId == assetBrand.Id)
                            {
                                assetBrand.Bodies.Add(bodiesEnumerator.Current);

                                bodiesEnumerator.MoveNext();
                            }
                        }
                    }

                    return assetBrands;
                }
            });
        }

        /// <summary>
        /// Loads one brand and its bodies. A null or empty id throws ArgumentNullException, and an
        /// InvalidOperationException during loading gives null.
        /// </summary>
        public async Task<BackOfficeAssetBrand> GetAssetBrandWithChilds(string id)
        {
            if (string.IsNullOrEmpty(id)) throw new ArgumentNullException(nameof(id));

            return await Task.Run(() =>
            {
                lock (locker)
                {
                    BackOfficeAssetBrand assetBrand;
                    try
                    {
                        assetBrand = Database.Get<BackOfficeAssetBrand>(id);
                        if (assetBrand != null)
                        {
                            assetBrand.Bodies = Database.Table<BackOfficeAssetBrandBody>().Where(x => x.AssetBrandId == id)?.ToList() ?? new List<BackOfficeAssetBrandBody>();
                        }
                    }
                    catch (InvalidOperationException)
                    {
                        assetBrand = null;
                    }

                    return assetBrand;
                }
            });
        }

        /// <summary>
        /// Throws on a null list. Bodies of every brand are gathered into one list after each is
        /// stamped with its brand's Id, and brands with null Bodies add nothing.
        /// </summary>
        public async Task SaveAssetBrandsAsync(IList<BackOfficeAssetBrand> assetBrands)
        {
            if (assetBrands == null) throw new ArgumentNullException(nameof(assetBrands));

            var bodies = new List<BackOfficeAssetBrandBody>();
            foreach (var assetBrand in assetBrands)
            {
                if (assetBrand.Bodies != null)
                {
                    foreach (var body in assetBrand.Bodies) body.AssetBrandId = assetBrand.Id;
                    bodies.AddRange(assetBrand.Bodies);
                }
            }

            // Brands are written before bodies, each InsertAll in its own transaction. Existing
            // body rows no longer listed for a brand are kept.
            await Task.Run(() =>
                {
                    lock (locker)
                    {
                        Database.InsertAll(assetBrands, "or replace", true);

                        Database.InsertAll(bodies, "or replace", true);
                    }
                });
        }

        /// <summary>
        /// A null or empty list returns without touching the database. Otherwise the ids are
        /// deleted page by page in one transaction, following the same pattern as
        /// DeleteAssetBrandsAsync.
        /// </summary>
        public async Task DeleteAssetCriticalitiesAsync(IList<string> assetCriticalityIds)
        {
            if (assetCriticalityIds == null || assetCriticalityIds.Count == 0) return;

            await Task.Run(() =>
            {
                lock (locker)
                {
                    Database.RunInTransaction(() =>
                    {
                        var assetCriticalityIdsCount = assetCriticalityIds.Count;
                        for (var page = 0; page * pageSize < assetCriticalityIdsCount; page++)
                        {
                            var curPageSize = Math.Min(pageSize, assetCriticalityIdsCount - (page * pageSize));
                            var currentIds = assetCriticalityIds.Skip(page * pageSize).Take(curPageSize);

                            // Criticality bodies are removed before the criticalities that own
                            // them in each page.
                            Database.Table<BackOfficeAssetCriticalityBody>().Delete(x => currentIds.Contains(x.AssetCriticalityId));
                            Database.Table<BackOfficeAssetCriticality>().Delete(x => currentIds.Contains(x.Id));
                        }
                    });
                }
            });
        }
    }
}
