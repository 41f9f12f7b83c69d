/*
 * Stores and reads federation sign-in settings and back-office asset data in the local SQLite
 * database through the shared Database connection. Every Database call here runs inside lock
 * (locker), and most methods wrap that in Task.Run, so callers on different threads take turns on
 * the one connection. Asset queries build SQL text with a fresh helper from sqlQueryHelperFactory,
 * which collects the bound parameters that go with that text. List screens get light ObjectId
 * lists, and full rows are loaded separately. Deletes of asset data run in one transaction,
 * children first. GetAssetsWithChilds attaches child rows to assets through an ordered merge that
 * relies on SkipUnmatchedChildren.
 */
using DMA.Common;
using DMA.Common.Enums;
using CyveRo.Mobile.Core.Interfaces;
using CyveRo.Mobile.Core.Models;
using MvvmCross.Base;
using MvvmCross.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Threading;
using CyveRo.Mobile.Core.Helpers;

namespace CyveRo.Mobile.Core.DL
{
    public partial class CyveRoMobileDatabase : IDBService
    {
        /// <summary>
        /// Largest number of asset ids DeleteAssetsAsync puts into one batch of deletes.
        /// </summary>
        private const int pageSize = 500;

        /// <summary>
        /// Passed to FromDB on meter and measure input rows in GetAssetsWithChilds, when they are
        /// attached to their asset.
        /// </summary>
        private readonly ICultureAndGlobalizationService cultureAndGlobalizationService;
        private readonly IMvxLog mvxLog;
        /// <summary>
        /// Gives each query its own helper, so parameters gathered for one query never mix with
        /// another's.
        /// </summary>
        private readonly ISqlQueryHelperFactory sqlQueryHelperFactory;

        /// <summary>
        /// Clears all four federation tables, ADFS, OIDC, URLs and the main rows, whatever their
        /// federation type. The deletes do not run in a transaction, so a failure partway leaves
        /// the tables that were already cleared empty.
        /// </summary>
        public async Task DeleteFederationConfiguration()
        {
            await Task.Run(() =>
            {
                lock (locker)
                {
                    Database.DeleteAll<AdfsConfiguration>();
                    Database.DeleteAll<OidcConfiguration>();
                    Database.DeleteAll<FederationUrlsConfiguration>();
                    Database.DeleteAll<FederationConfiguration>();
                }
            });
        }

        /// <summary>
        /// Returns null without touching the database when federationType is null or empty, and
        /// also when no row has that type. Otherwise it returns the first matching row with its
        /// Urls list filled in.
        /// </summary>
        public async Task<FederationConfiguration> GetFederationConfiguration(string federationType)
        {
            if (string.IsNullOrEmpty(federationType))
                return null;

            return await Task.Run(() =>
            {
                lock (locker)
                {
                    var federationConfiguration = Database.Table<FederationConfiguration>()
                        .FirstOrDefault(x => x.FederationType == federationType);
                    if (federationConfiguration != null)
                    {
                        // URL rows are linked only through FederationConfigurationId, so they are
                        // loaded by the parent's Id and replace whatever Urls held.
                        federationConfiguration.Urls = Database.Table<FederationUrlsConfiguration>()
                            .Where(x => x.FederationConfigurationId == federationConfiguration.Id)
                            .ToList();
                    }

                    return federationConfiguration;
                }
            });
        }

        /// <summary>
        /// Replaces all stored federation configuration with the given one. Because
        /// DeleteFederationConfiguration clears every type, saving a configuration of one type also
        /// removes a stored configuration of any other type.
        /// </summary>
        public async Task SaveFederationConfiguration(
            FederationConfiguration federationConfiguration)
        {
            if (federationConfiguration == null) throw new ArgumentNullException(nameof(federationConfiguration));

            // Each URL is stamped with the parent's Id before insert, which is how
            // GetFederationConfiguration finds them again. This assumes Id is already set on the
            // parent.
            if (federationConfiguration.Urls != null)
            {
                foreach (var adfsUrl in federationConfiguration.Urls)
                    adfsUrl.FederationConfigurationId = federationConfiguration.Id;
            }

            // The clear and the insert below take the lock separately, one after the other.
            await DeleteFederationConfiguration();

            await Task.Run(() =>
            {
                lock (locker)
                {
                    Database.InsertOrReplace(federationConfiguration);
                    // InsertAll is skipped for a null or empty list. With "or replace", a URL
                    // whose key already exists overwrites the row, and the last argument runs the
                    // whole batch in one transaction.
                    if (federationConfiguration.Urls != null
                        && federationConfiguration.Urls.Any())
                        Database.InsertAll(federationConfiguration.Urls, "or replace", true);
                }
            });
        }

        /// <summary>
        /// Empties every asset table in one transaction, so either all of them are cleared or, on
        /// failure, none are. Child tables go first and BackOfficeAsset last.
        /// </summary>
        public async Task DeleteAllAssetsAsync()
        {
            await Task.Run(() =>
            {
                lock (locker)
                {
                    Database.RunInTransaction(() =>
                    {
                        Database.DeleteAll<BackOfficeAssetInterventionHistory>();
                        Database.DeleteAll<BackOfficeAssetInterventionInfo>();
                        Database.DeleteAll<BackOfficeAssetMeasureInput>();
                        Database.DeleteAll<BackOfficeAssetMeasure>();
                        Database.DeleteAll<BackOfficeAssetMeterInput>();
                        Database.DeleteAll<BackOfficeAssetMeter>();
                        Database.DeleteAll<BackOfficeAssetBody>();
                        Database.DeleteAll<BackOfficeAssetFile>();
                        Database.DeleteAll<BackOfficeAsset>();
                    });
                }
            });
        }

        /// <summary>
        /// Returns at once for a null or empty list. All pages run in one transaction, so a failure
        /// on a later page also rolls back the rows deleted on earlier pages.
        /// </summary>
        public async Task DeleteAssetsAsync(IList<string> assetIds)
        {
            if (assetIds == null || assetIds.Count == 0)
                return;

            await Task.Run(() =>
            {
                lock (locker)
                {
                    Database.RunInTransaction(() =>
                    {
                        var count = assetIds.Count;
                        var page = 0;
                        // Pages through the ids so that each IN list holds at most pageSize
                        // values. For 1200 ids the pages are 0, 1 and 2, with lengths 500, 500 and
                        // 200.
                        while (page * pageSize < count)
                        {
                            var length = Math.Min(pageSize, count - page * pageSize);
                            // currentIds is a lazy Skip/Take over assetIds, evaluated again by
                            // each Delete below. The list must not change while the loop runs.
                            var currentIds = assetIds.Skip(page * pageSize).Take(length);

                            Database.Table<BackOfficeAssetInterventionHistory>()
                                .Delete(x => currentIds
                                    .Contains(x.AssetId));

                            Database.Table<BackOfficeAssetInterventionInfo>()
                                .Delete(x => currentIds
                                    .Contains(x.AssetId));

                            Database.Table<BackOfficeAssetMeasureInput>()
                                .Delete(x => currentIds
                                    .Contains(x.AssetId));

                            Database.Table<BackOfficeAssetMeasure>()
                                .Delete(x => currentIds
                                    .Contains(x.AssetId));

                            Database.Table<BackOfficeAssetMeterInput>()
                                .Delete(x => currentIds
                                    .Contains(x.AssetId));

                            Database.Table<BackOfficeAssetMeter>()
                                .Delete(x => currentIds
                                    .Contains(x.AssetId));

                            Database.Table<BackOfficeAssetBody>()
                                .Delete(x => currentIds
                                    .Contains(x.AssetId));

                            Database.Table<BackOfficeAssetFile>()
                                .Delete(x => currentIds
                                    .Contains(x.AssetId));

                            // The asset rows themselves are matched on Id, not AssetId, and are
                            // deleted after all of their child rows.
                            Database.Table<BackOfficeAsset>()
                                .Delete(x => currentIds
                                    .Contains(x.Id));

                            page++;
                        }
                    });
                }
            });
        }

        /// <summary>
        /// Returns the chain of assets from the topmost ancestor down to assetId itself. A null or
        /// empty id throws ArgumentNullException inside the caller's own call, before any task
        /// starts.
        /// </summary>
        public async Task<IList<BackOfficeAsset>> GetAssetAscendants(string assetId)
        {
            if (string.IsNullOrEmpty(assetId))
                throw new ArgumentNullException(nameof(assetId));

            return await Task.Run(() =>
            {
                lock (locker)
                {
                    try
                    {
                        var helper = sqlQueryHelperFactory.CreateHelper();

                        // The recursive CTE seeds (assetId, 1). Each step joins the asset whose Id
                        // is the current row's assetId and emits its ParentId at level + 1. For C
                        // whose parent is B whose parent is A, it yields (C,1), (B,2), (A,3), and
                        // then (null,4) from A's ParentId. The outer join has no asset for null
                        // and drops that row. Sorting by level desc then gives A, B, C.
                        var queryString = $@"WITH RECURSIVE
                                parent_of(assetId, level) AS ( {helper.AddParameter("values({0}, 1)", assetId)}UNION ALL
                                    SELECT a.ParentId, level + 1
                                      FROM BackOfficeAsset a
                                      JOIN parent_of ON parent_of.assetId=a.Id
                                  )
                                select code, Designation from BackOfficeAsset a join parent_of on  a.id = parent_of.assetId
                                order by level desc";
                        // Only code and Designation are selected, so every other property of the
                        // returned assets keeps its default value.
                        var data = Database.Query<BackOfficeAsset>(queryString, helper.Parameters);
                        return data;
                    }
                    catch (Exception e)
                    {
                        mvxLog.Error(e, "During GetAscendants");
                        throw;
                    }
                }
            });
        }

        /// <summary>
        /// Returns the Ids of the asset's intervention history, newest EndDateUtc first, optionally
        /// filtered by searchText. The token is passed only to Task.Run, so it can stop the work
        /// before it starts but not a query that is already running.
        /// </summary>
        public async Task<IList<ObjectId>> GetAssetInterventionHistoryLights(string assetId,
            string searchText, CancellationToken cancellationToken)
        {
            if (string.IsNullOrEmpty(assetId))
                throw new ArgumentNullException(nameof(assetId));

            return await Task.Run(() =>
            {
                lock (locker)
                {
                    try
                    {
                        var helper = sqlQueryHelperFactory.CreateHelper();
                        var whereSyntaxes = new List<string>();

                        // The lookup tables are joined only when searchText is non-empty, because
                        // only the LIKE clauses below refer to their aliases. Left joins keep
                        // interventions that have no technology, state, type or technician.
                        var queryString =
                            $" select intervention.Id from {backOfficeAssetInterventionHistoryName} intervention " +
                            (!string.IsNullOrEmpty(searchText)
                                ? $" left join {nameof(WorkTechno)} techno on techno.Id = intervention.TechnologyId " +
                                  $" left join {nameof(WorkState)} state on state.Id = intervention.StateId " +
                                  $" left join {nameof(WorkType)} workType on workType.Id = intervention.TypeId " +
                                  $" left join {nameof(BackOfficeTechnician)} technician on technician.Id = intervention.LastTechnicianId "
                                : string.Empty) +
                            helper.AddParameter(" where intervention.AssetId = {0} ", assetId);

                        // A whitespace-only searchText still adds the joins above but adds no LIKE
                        // clause, so it returns the same Ids as an empty search.
                        if (!string.IsNullOrEmpty(searchText) && !string.IsNullOrWhiteSpace(searchText))
                        {
                            whereSyntaxes.Add(helper.AddLikeParameters("intervention.Title", searchText));
                            whereSyntaxes.Add(helper.AddLikeParameters("intervention.Code", searchText));
                            whereSyntaxes.Add(helper.AddLikeParameters("techno.Value", searchText));
                            whereSyntaxes.Add(helper.AddLikeParameters("state.Value", searchText));
                            whereSyntaxes.Add(helper.AddLikeParameters("workType.Value", searchText));
                            whereSyntaxes.Add(helper.AddLikeParameters("technician.FirstName", searchText));
                            whereSyntaxes.Add(helper.AddLikeParameters("technician.LastName", searchText));
                        }

                        // The text already ends in the assetId WHERE clause, so the search terms
                        // are added with "and" and wrapped in parentheses. That way the "or"
                        // between them cannot escape the asset filter.
                        if (whereSyntaxes.Count > 0)
                            queryString += "and ( " + string.Join(" or ", whereSyntaxes) + " ) ";

                        queryString += " order by intervention.EndDateUtc desc ";

                        // Trace is switched on only for this one query. The catch block switches
                        // it back off, so a failed query does not leave tracing on for other
                        // callers.
                        Database.Trace = true;
                        var data = Database.Query<ObjectId>(queryString, helper.Parameters);
                        Database.Trace = false;

                        return data.ToList();
                    }
                    catch (Exception e)
                    {
                        Database.Trace = false;
                        mvxLog.Trace(e.Message);
                        mvxLog.Trace(e.StackTrace);
                        throw;
                    }
                }

            }, cancellationToken);
        }

        /// <summary>
        /// Runs synchronously on the caller's thread and blocks while it waits for the lock. It
        /// returns one display line for the intervention with that Id, or null when no such row
        /// exists, as FindWithQuery does.
        /// </summary>
        public AssetInterventionLine GetAssetInterventionLine(string id)
        {
            var queryString = $" select intervention.Id, intervention.Code, intervention.Title, intervention.EndDateUtc, " +
                              $" intervention.EndDateOffset, techno.Value as Technology, state.Value as State, " +
                              $"  workType.Value as WorkType, technician.FirstName as TechnicianFirstName, " +
                              $"  technician.LastName as TechnicianLastName " +
                              $"  from  {backOfficeAssetInterventionHistoryName} intervention " +
                              $" left join {nameof(WorkTechno)} techno on techno.Id = intervention.TechnologyId " +
                              $" left join {nameof(WorkState)} state on state.Id = intervention.StateId " +
                              $" left join {nameof(WorkType)} workType on workType.Id = intervention.TypeId " +
                              $" left join {nameof(BackOfficeTechnician)} technician on technician.Id = intervention.LastTechnicianId " +
                              $" where intervention.Id = ? ";

            lock (locker)
            {
                try
                {
                    Database.Trace = true;
                    // id binds to the single ? placeholder. The lookup columns come through left
                    // joins, so they are null when the referenced row is missing.
                    var data = Database.FindWithQuery<AssetInterventionLine>(queryString, id);
                    Database.Trace = false;
                    return data;
                }
                catch (Exception e)
                {
                    Database.Trace = false;
                    mvxLog.Trace(e.Message);
                    mvxLog.Trace(e.StackTrace);
                    throw;
                }
            }
        }

        /// <summary>
        /// Returns null for an empty code. The code and entity type are compared with upper(), so
        /// the match ignores case. The query text is built outside the lock, and only the database
        /// call is serialized.
        /// </summary>
        public async Task<BackOfficeAsset> GetAssetLightByCode(string code, string refBody, EntityType? entityType)
        {
            if (string.IsNullOrEmpty(code))
                return null;

            return await Task.Run(() =>
            {
                // The queries use SQLite's numbered ?NNN placeholders, so refBody always fills
                // slot 1, even as an empty string when the body join is not added. This keeps code
                // at ?2 and the entity type at ?3. For example, with refBody null and no entity
                // type the parameters are ["", code] and only ?2 is used.
                var parameters = new List<string>
                {
                    //1
                    refBody ?? string.Empty,
                };

                var queryString = $" select asset.*  from {backOfficeAssetName} asset  ";

                if (!string.IsNullOrEmpty(refBody))
                    queryString +=
                        $" join {backOfficeAssetBodyName} body  on asset.Id = body.AssetId and body.BodyId = ?1 ";

                //2
                parameters.Add(code);
                queryString += " where upper(asset.Code) = upper(?2)  ";

                if (entityType.HasValue)
                {
                    //3
                    parameters.Add(entityType.Value.ToString().ToUpper());
                    queryString += " and upper(asset.EntityType) = upper(?3) ";
                }

                lock (locker)
                {
                    try
                    {
                        var data = Database.FindWithQuery<BackOfficeAsset>(queryString, parameters.ToArray());
                        return data;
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
        /// Adds cancellation on top of the overload below. When the token fires first, the caller
        /// gets a canceled task, but the query keeps running in the background and its result is
        /// thrown away.
        /// </summary>
        public async Task<IList<ObjectId>> GetAssetsLightWhere(string search, string refBody,
            EntityType? entityType, string parentId, string refComponent, bool isComponentWithOutAsset,
            bool isAssetOrComponent, AssetDest assetDest, bool rightDocPerBody,
            CancellationToken cancellationToken)
        {
            var cts = new TaskCompletionSource<IList<ObjectId>>();
            // If the token is already canceled, Register runs the callback at once, so WhenAny
            // completes immediately.
            cancellationToken.Register(() => { cts.TrySetCanceled(); });

            var assetsLightWhereTask = GetAssetsLightWhere(search, refBody, entityType, parentId, refComponent,
                isComponentWithOutAsset, isAssetOrComponent, assetDest, rightDocPerBody);

            // WhenAny returns whichever task finished first. Awaiting that task either yields the
            // query result, rethrows the query's exception, or throws TaskCanceledException from
            // the canceled source.
            var completedTask = await Task.WhenAny(assetsLightWhereTask, cts.Task);

            return await completedTask;
        }

        /// <summary>
        /// Builds one query from the filters and returns asset Ids ordered by upper-cased code.
        /// Every filter is added to whereSyntaxes and ANDed at the end, so adding a new filter only
        /// means adding another entry.
        /// </summary>
        public async Task<IList<ObjectId>> GetAssetsLightWhere(string search, string refBody,
            EntityType? entityType, string parentId, string refComponent, bool isComponentWithOutAsset,
            bool isAssetOrComponent, AssetDest assetDest, bool rightDocPerBody)
        {
            return await Task.Run(() =>
            {
                var helper = sqlQueryHelperFactory.CreateHelper();
                var whereSyntaxes = new List<string>();

                var queryString = " select ";

                // With isComponentWithOutAsset, max(asset.Id) gives one Id per group. The group by
                // below is added whenever isComponentWithOutAsset is set or entityType has a value.
                if (isComponentWithOutAsset)
                    queryString += $"max(asset.Id) as Id from {backOfficeAssetName} asset ";
                else
                    queryString += $"distinct asset.Id from {backOfficeAssetName} asset ";

                // refBody limits the results to assets linked to that body through
                // BackOfficeAssetBody.
                if (!string.IsNullOrEmpty(refBody))
                {
                    queryString += helper.AddParameter(
                        $" join {backOfficeAssetBodyName} body  on asset.Id = body.AssetId and body.BodyId = ?1 ", refBody);
                }

                // For the meter list, an asset must have a body row and some body right on
                // intervention entry whose value is not one of the two blacklisted values.
                if (assetDest == AssetDest.IsForMeterList)
                {
                    // This join uses its own alias, meterBody, so it can be combined with the
                    // refBody join above without two tables sharing one name.
                    queryString += $" join {backOfficeAssetBodyName} meterBody on asset.Id = meterBody.AssetId ";

                    // The blacklist goes through AddInParameters as bound values. The document
                    // names are written into the SQL as lower-case literals.
                    System.Collections.IList blackList = new List<string>();
                    blackList.Add($"{RightDocumentTypes.No}");
                    blackList.Add($"{RightDocumentTypes.ReservedToArea}");


                    // With rightDocPerBody set, the right must belong to the same body as the
                    // asset's body row. Without it, any body's right satisfies the exists clause.
                    var rightDocPerBodyClause = rightDocPerBody ? "meterBody.BodyId = bodyRight.BodyId and " : string.Empty;

                    whereSyntaxes.Add(
                        $" exists ( select 1 from {BodyRightDocumentName} bodyRight where {rightDocPerBodyClause} " +
                        $"  bodyRight.DocumentName = '{RightDocumentCode.InterventionSaisie.ToString().ToLower()}' " +
                        $"and bodyRight.value not in {helper.AddInParameters(blackList.Cast<object>())} ) ");
                }
                else if (assetDest == AssetDest.IsForAssetList)
                {
                    // A left join here keeps assets that have no body row, which still matters for
                    // shared-data assets below.
                    queryString += $" left join {backOfficeAssetBodyName} body on asset.Id = body.AssetId ";

                    var rightDocPerBodyClause = rightDocPerBody ? "body.BodyId = bodyRight.BodyId and " : string.Empty;

                    // Non-shared assets need a consultation body right that is not No. Shared
                    // assets (IsSharedData = 1) are checked against the shared rights table
                    // instead.
                    whereSyntaxes.Add(
                        $" ( ( asset.IsSharedData = 0 and exists ( select 1 from {BodyRightDocumentName} bodyRight " +
                        $"where {rightDocPerBodyClause} bodyRight.DocumentName = '{RightDocumentCode.Consultation.ToString().ToLower()}' " +
                        $"and bodyRight.value != '{RightDocumentTypes.No.ToString()}' ) )  " +
                        $"or ( asset.IsSharedData = 1 and exists ( select 1 from {SharedRightDocumentName} sharedRight " +
                        $" where sharedRight.documentName = '{RightDocumentCode.Consultation.ToString().ToLower()}' " +
                        $"and sharedRight.value != '{RightDocumentTypes.No.ToString()}' ) ) ) ");
                }


                // The search text is matched with LIKE against either the code or the designation.
                if (!string.IsNullOrEmpty(search))
                    whereSyntaxes.Add($"( {helper.AddLikeParameters("asset.Code", search)} " +
                                      $"or {helper.AddLikeParameters("asset.Designation", search)} ) ");

                if (entityType.HasValue)
                {
                    // With isAssetOrComponent set, the actual entityType value is ignored and both
                    // Asset and Component rows pass. entityType only has to have a value to switch
                    // this on.
                    if (isAssetOrComponent)
                    {
                        whereSyntaxes.Add(
                            $@"(asset.EntityType ='{EntityType.Asset.ToString()}' or asset.EntityType = '{EntityType.Component.ToString()}' ) ");
                    }
                    else
                    {
                        whereSyntaxes.Add(
                            helper.AddParameter(" upper(asset.EntityType) = upper({0}) ", entityType.Value.ToString()));
                    }
                }


                // A parentId filter is applied only when no refComponent is given. The component
                // filter below takes precedence.
                if (!string.IsNullOrEmpty(parentId) && string.IsNullOrWhiteSpace(refComponent))
                    whereSyntaxes.Add(
                        helper.AddParameter(" upper(asset.ParentId) = upper({0}) ", parentId));

                if (!string.IsNullOrEmpty(refComponent))
                {
                    // These three entries make up one exists subquery. The first opens it and the
                    // third closes its parenthesis, and the "and " joiner turns them into
                    // "asset2.Code = x and asset2.EntityType = Component and asset2.ParentId =
                    // asset.Id". They must stay next to each other in whereSyntaxes.
                    whereSyntaxes.Add(
                        helper.AddParameter($" exists (select * from {backOfficeAssetName} asset2 " +
                                            "where upper(asset2.Code) = upper({0}) ", refComponent));

                    whereSyntaxes.Add(
                        helper.AddParameter(" upper(asset2.EntityType) = upper({0}) ", EntityType.Component.ToString()));

                    whereSyntaxes.Add(" upper(asset2.ParentId) = upper(asset.Id)) ");
                }

                // For the meter list, the asset must also appear in the meter or measure table.
                if (assetDest == AssetDest.IsForMeterList)
                {
                    whereSyntaxes.Add(
                        " asset.Id in (select distinct AssetId from " + backOfficeAssetMeterName +
                        " union select distinct AssetId from " + backOfficeAssetMeasureName + " ) ");
                }

                // The joiner has no leading space, so each entry must end with a space for the SQL
                // to stay valid.
                if (whereSyntaxes.Count > 0)
                    queryString += " where " + string.Join("and ", whereSyntaxes);

                // Grouping by upper(Code) returns one Id per code, ignoring case. With
                // isComponentWithOutAsset, max(asset.Id) picks which Id that is. With only
                // entityType and the distinct select, SQLite picks the Id from one row of the
                // group.
                if (entityType.HasValue || isComponentWithOutAsset)
                    queryString += " group by upper(asset.Code)";

                queryString += " order by upper(asset.Code) ";

                lock (locker)
                {
                    try
                    {
                        var data = Database.Query<ObjectId>(queryString, helper.Parameters);
                        return data;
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
        /// Loads every asset with its bodies, files, meters, measures and their inputs attached.
        /// All tables are read in the same locked section, so the result is consistent with itself.
        /// </summary>
        public async Task<IList<BackOfficeAsset>> GetAssetsWithChilds()
        {
            return await Task.Run(() =>
            {
                lock (locker)
                {
                    // Ordering by Id is what the merge below depends on. Any change to this
                    // ordering, or to the AssetId ordering of the child tables, breaks the
                    // pairing.
                    var assets = Database.Table<BackOfficeAsset>()
                        .OrderBy(x => x.Id).ToList();

                    if (assets.Count > 0)
                    {
                        var backOfficeAssetBodyEnumerator = Database.Table<BackOfficeAssetBody>()
                            .OrderBy(x => x.AssetId).GetEnumerator();

                        var backOfficeAssetFileEnumerator = Database.Table<BackOfficeAssetFile>()
                            .OrderBy(x => x.AssetId).GetEnumerator();

                        var backOfficeAssetMeterEnumerator = Database.Table<BackOfficeAssetMeter>()
                            .OrderBy(x => x.AssetId).GetEnumerator();

                        var backOfficeAssetMeasureEnumerator = Database.Table<BackOfficeAssetMeasure>()
                            .OrderBy(x => x.AssetId).GetEnumerator();

                        var backofficeAssetMeterInputEnumerator = Database.Table<BackOfficeAssetMeterInput>()
                            .OrderBy(x => x.AssetId).GetEnumerator();

                        var backOfficeAssetMeasureInputEnumerator = Database.Table<BackOfficeAssetMeasureInput>()
                            .OrderBy(x => x.AssetId).GetEnumerator();

                        // Each enumerator is moved onto its first row before the loop. For an
                        // empty table Current stays null, and the loops treat null as the end of
                        // that table.
                        backOfficeAssetBodyEnumerator.MoveNext();
                        backOfficeAssetFileEnumerator.MoveNext();
                        backOfficeAssetMeterEnumerator.MoveNext();
                        backOfficeAssetMeasureEnumerator.MoveNext();
                        backofficeAssetMeterInputEnumerator.MoveNext();
                        backOfficeAssetMeasureInputEnumerator.MoveNext();

                        // This is a single-pass merge join. Every child table is read ordered by
                        // AssetId and the assets are ordered by Id, so for each asset the matching
                        // children sit in one contiguous run at the head of each enumerator. If
                        // either ordering changes, children are silently skipped. A child whose
                        // AssetId matches no asset is passed over before the next asset's run.
                        foreach (var backOfficeAsset in assets)
                        {
                            // Children are appended to an existing list, and a list is created
                            // only when the property is null.
                            backOfficeAsset.Bodies = backOfficeAsset.Bodies ?? new List<BackOfficeAssetBody>();
                            SkipUnmatchedChildren(backOfficeAssetBodyEnumerator, x => x.AssetId, backOfficeAsset.Id);
                            while (backOfficeAssetBodyEnumerator.Current != null &&
                                   backOfficeAssetBodyEnumerator.Current.AssetId == backOfficeAsset.Id)
                            {
                                backOfficeAsset.Bodies.Add(backOfficeAssetBodyEnumerator.Current);
                                backOfficeAssetBodyEnumerator.MoveNext();
                            }

                            backOfficeAsset.Files = backOfficeAsset.Files ?? new List<BackOfficeAssetFile>();
                            SkipUnmatchedChildren(backOfficeAssetFileEnumerator, x => x.AssetId, backOfficeAsset.Id);
                            while (backOfficeAssetFileEnumerator.Current != null &&
                                   backOfficeAssetFileEnumerator.Current.AssetId == backOfficeAsset.Id)
                            {
                                backOfficeAsset.Files.Add(backOfficeAssetFileEnumerator.Current);
                                backOfficeAssetFileEnumerator.MoveNext();
                            }

                            backOfficeAsset.Meters = backOfficeAsset.Meters ?? new List<BackOfficeAssetMeter>();
                            SkipUnmatchedChildren(backOfficeAssetMeterEnumerator, x => x.AssetId, backOfficeAsset.Id);
                            while (backOfficeAssetMeterEnumerator.Current != null &&
                                   backOfficeAssetMeterEnumerator.Current.AssetId == backOfficeAsset.Id)
                            {
                                backOfficeAsset.Meters.Add(backOfficeAssetMeterEnumerator.Current);
                                backOfficeAssetMeterEnumerator.MoveNext();
                            }

                            backOfficeAsset.Measures = backOfficeAsset.Measures ?? new List<BackOfficeAssetMeasure>();
                            SkipUnmatchedChildren(backOfficeAssetMeasureEnumerator, x => x.AssetId, backOfficeAsset.Id);
                            while (backOfficeAssetMeasureEnumerator.Current != null &&
                                   backOfficeAssetMeasureEnumerator.Current.AssetId == backOfficeAsset.Id)
                            {
                                backOfficeAsset.Measures.Add(backOfficeAssetMeasureEnumerator.Current);
                                backOfficeAssetMeasureEnumerator.MoveNext();
                            }

                            backOfficeAsset.MeterInputs =
                                backOfficeAsset.MeterInputs ?? new List<BackOfficeAssetMeterInput>();
                            SkipUnmatchedChildren(backofficeAssetMeterInputEnumerator, x => x.AssetId, backOfficeAsset.Id);
                            while (backofficeAssetMeterInputEnumerator.Current != null &&
                                   backofficeAssetMeterInputEnumerator.Current.AssetId == backOfficeAsset.Id)
                            {
                                // Input rows are converted with FromDB and the culture service
                                // before they are attached. Body, file, meter and measure rows are
                                // attached as they were read.
                                backofficeAssetMeterInputEnumerator.Current.FromDB(cultureAndGlobalizationService);
                                backOfficeAsset.MeterInputs.Add(backofficeAssetMeterInputEnumerator.Current);
                                backofficeAssetMeterInputEnumerator.MoveNext();
                            }

                            backOfficeAsset.MeasureInputs =
                                backOfficeAsset.MeasureInputs ?? new List<BackOfficeAssetMeasureInput>();
                            SkipUnmatchedChildren(backOfficeAssetMeasureInputEnumerator, x => x.AssetId, backOfficeAsset.Id);
                            while (backOfficeAssetMeasureInputEnumerator.Current != null &&
                                   backOfficeAssetMeasureInputEnumerator.Current.AssetId == backOfficeAsset.Id)
                            {
                                backOfficeAssetMeasureInputEnumerator.Current.FromDB(cultureAndGlobalizationService);
                                backOfficeAsset.MeasureInputs.Add(backOfficeAssetMeasureInputEnumerator.Current);
                                backOfficeAssetMeasureInputEnumerator.MoveNext();
                            }
                        }
                    }
                    // Returns an empty list, with no child tables read, when there are no assets.
                    return assets;
                }
            });
        }

        /// <summary>
        /// Moves the enumerator past rows whose parent id sorts ordinally before parentId and stops
        /// at the first equal or greater one. Example: asset "B" with rows "A", "B" skips "A". Rows
        /// with a greater id stay for later assets, and a null Current ends the skip.
        /// </summary>
        private static void SkipUnmatchedChildren<T>(IEnumerator<T> enumerator, Func<T, string> parentIdOf,
            string parentId) where T : class
        {
            while (enumerator.Current != null &&
                   string.CompareOrdinal(parentIdOf(enumerator.Current), parentId) < 0)
                enumerator.MoveNext();
        }
    }
}
