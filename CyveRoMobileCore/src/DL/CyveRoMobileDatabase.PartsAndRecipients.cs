/*
 * Reads and writes back-office parts, recipients and per-body reference lists in the local SQLite
 * database. Queries are either SQL text built with positional parameters, through a query helper
 * or a hand-numbered list, or table queries, and most database calls run inside lock (locker) so
 * work started on thread-pool tasks does not overlap. Parts and recipients are saved with their
 * child link rows, whose foreign keys are first set from the parent, and are read back one at a
 * time or all at once by walking parent and child tables sorted on the same key. The GetPartionned
 * methods share one generic query that filters a reference table through its link table to a body.
 */
using CyveRo.Mobile.Core.Helpers;
using CyveRo.Mobile.Core.Interfaces;
using CyveRo.Mobile.Core.Models;
using DMA.Common.ClientConfig;
using DMA.Common.Interfaces;
using DMA.Common.Models;
using DMA.Common.PowerSyncCore.Factory;
using DMA.Common.PowerSyncCore.Interfaces;
using DMA.Common.PowerSyncCore.Interfaces.Rows;
using MvvmCross.Logging;
using SQLite;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;

namespace CyveRo.Mobile.Core.DL
{
    public partial class CyveRoMobileDatabase : IDBService
    {
        #region Public Methods

        /// <summary>
        /// Returns part ids filtered by body, stock and a text search, ordered by upper-cased code;
        /// each filter is added only when its argument is set, so all arguments empty yields every
        /// part id.
        /// </summary>
        public async Task<IList<ObjectId>> GetPartsLightWhere(string search,
                                                        IList<string> bodyIds,
                                                        bool? stockManagement,
                                                        string storeId
        )
        {
            return await Task.Run(() =>
            {
                // One helper per call collects parameter values in the order their placeholders
                // are written into the SQL, so the text and the helper's Parameters must be built
                // together.
                var sqlQueryHelper = sqlQueryHelperFactory.CreateHelper();

                // Distinct is needed because the body and stock joins can return the same part
                // once per matching child row.
                string sql = " select distinct part.Id " +
                                 $" from {backOfficePartName} part " +
                                 "  ";
                List<string> conditions = new List<string>();
                //gestion des body
                IList<string> bodiesToUse = null;
                // Empty ids are dropped, so ["", "B1"] becomes ["B1"] and takes the single-body
                // branch below.
                if (bodyIds != null && bodyIds.Count > 0)
                    bodiesToUse = bodyIds.Where(x => !string.IsNullOrEmpty(x)).ToList();

                if (bodiesToUse != null && bodiesToUse.Count > 0)
                {
                    if (bodiesToUse.Count > 1)
                    {
                        // Several bodies become an IN list in the where clause; a single body is
                        // folded into the join's on clause instead.
                        string queryInValues2 = sqlQueryHelper.AddInParameters(bodiesToUse.Cast<object>());
                        sql += $" join {backOfficePartBodyName} body " +
                                   " on part.Id = body.RefPart ";

                        conditions.Add($" body.RefBody in {queryInValues2} ");
                    }
                    else
                    {
                        sql += sqlQueryHelper.AddParameter($" join {backOfficePartBodyName} body" +
                                                            $" on part.Id = body.RefPart and body.RefBody = {{0}} ",
                                                            bodiesToUse[0]);
                    }
                }

                //gestion de stock
                if (stockManagement != null || !string.IsNullOrEmpty(storeId))
                {
                    // An inner join, so once any stock filter is given, parts with no matching
                    // stock row are left out; the store and flag tests are appended to the on
                    // clause.
                    sql += $" join {backOfficePartStockName} stock" +
                                    $" on part.Id = stock.PartId ";
                    if (!string.IsNullOrEmpty(storeId))
                        sql += sqlQueryHelper.AddParameter($" and stock.StoreId = {{0}} ", storeId);
                    if (stockManagement != null)
                        sql += sqlQueryHelper.AddParameter($" and stock.StockManagement = {{0}} ", stockManagement.Value);
                }

                //gestion de search
                if (!string.IsNullOrEmpty(search))
                {
                    // Search matches either the code or the name; the parentheses keep the or from
                    // mixing with the other conditions joined by and.
                    var conditionPart = " ( "
                                        + sqlQueryHelper.AddLikeParameters("part.Code", search)
                                        + " or "
                                        + sqlQueryHelper.AddLikeParameters("part.Name", search)
                                        + " ) ";
                    conditions.Add(conditionPart);
                }

                if (conditions.Count > 0)
                {
                    sql += " where " + string.Join(" and ", conditions);
                }

                sql += " order by upper(part.Code) ";

                // The query runs under the shared lock; failures are traced and rethrown
                // unchanged.
                lock (locker)
                {
                    try
                    {
                        return Database.Query<ObjectId>(sql, sqlQueryHelper.Parameters);
                    }
                    catch (Exception exception)
                    {
                        mvxLog.Trace(exception.Message);
                        throw;
                    }
                }
            });
        }
        /// <summary>
        /// Loads every part with its bodies and stocks in three queries, matching children to
        /// parents by walking children sorted on the part key alongside parts sorted by Id.
        /// </summary>
        public async Task<IList<BackOfficePart>> GetPartsWithChilds()
        {
            return await Task.Run(() =>
            {
                lock (locker)
                {
                    IList<BackOfficePart> parts = Database.Table<BackOfficePart>().OrderBy((x) => x.Id).ToList();
                    if (parts.Count > 0)
                    {
                        IEnumerator<BackOfficePartBody> bodyEnum = Database.Table<BackOfficePartBody>().OrderBy((x) => x.RefPart).GetEnumerator();
                        IEnumerator<BackOfficePartStock> stockEnum = Database.Table<BackOfficePartStock>().OrderBy((x) => x.PartId).GetEnumerator();
                        // Each enumerator is moved to its first row up front; the loops below then
                        // advance only while the current child belongs to the current part.
                        bodyEnum.MoveNext();
                        stockEnum.MoveNext();
                        foreach (var part in parts)
                        {
                            // Existing lists are kept and appended to, so a part that already
                            // carries children gets the loaded rows added after them.
                            part.Bodies = part.Bodies ?? new List<BackOfficePartBody>();
                            // Called before collecting, with the child enumerator, its part key
                            // and the current part id, so the for loop starts from the child where
                            // the enumerator now stands.
                            SkipUnmatchedChildren(bodyEnum, x => x.RefPart, part.Id);
                            // Collection stops at the first child whose RefPart differs or when
                            // Current is null, leaving that child for a later part.
                            for (; bodyEnum.Current != null && bodyEnum.Current.RefPart == part.Id; bodyEnum.MoveNext()) part.Bodies.Add(bodyEnum.Current);

                            part.PartStocks = part.PartStocks ?? new List<BackOfficePartStock>();
                            SkipUnmatchedChildren(stockEnum, x => x.PartId, part.Id);
                            for (; stockEnum.Current != null && stockEnum.Current.PartId == part.Id; stockEnum.MoveNext()) part.PartStocks.Add(stockEnum.Current);
                        }
                    }
                    return parts;
                }
            });
        }
        /// <summary>
        /// Same as the two-argument overload with children loaded.
        /// </summary>
        public async Task<BackOfficePart> GetPartWithChilds(string id)
        {
            return await GetPartWithChilds(id, false);
        }

        /// <summary>
        /// When isWithoutChilds is true only the part row is read and its Bodies and PartStocks are
        /// left as they are.
        /// </summary>
        public async Task<BackOfficePart> GetPartWithChilds(string id, bool isWithoutChilds)
        {
            // An empty id is rejected the same way as null.
            if (string.IsNullOrEmpty(id)) throw new ArgumentNullException(nameof(id));

            return await Task.Run(() =>
            {
                lock (locker)
                {
                    BackOfficePart backOfficePart;
                    try
                    {

                        // A lookup that throws InvalidOperationException is turned into a null
                        // result by the catch below.
                        backOfficePart = Database.Get<BackOfficePart>(id);

                        if (backOfficePart != null && !isWithoutChilds)
                        {
                            backOfficePart.Bodies = Database.Table<BackOfficePartBody>().Where((x) => x.RefPart == id)?.ToList() ?? new List<BackOfficePartBody>();
                            backOfficePart.PartStocks = Database.Table<BackOfficePartStock>().Where((x) => x.PartId == id)?.ToList() ?? new List<BackOfficePartStock>();
                        }
                        return backOfficePart;
                    }
                    catch (InvalidOperationException)
                    {
                        return null;
                    }
                }
            });
        }

        /// <inheritdoc />
        public async Task SavePartsAsync(IList<BackOfficePart> parts)
        {
            // Each child's foreign key is overwritten with its parent's Id before saving, so
            // children never need to carry it themselves.
            if (parts == null) throw new ArgumentNullException(nameof(parts));

            var bodies = new List<BackOfficePartBody>();
            var partStocks = new List<BackOfficePartStock>();
            foreach (var part in parts)
            {
                if (part.Bodies != null)
                {
                    foreach (var body in part.Bodies) body.RefPart = part.Id;
                    bodies.AddRange(part.Bodies);
                }
                if (part.PartStocks != null)
                {
                    foreach (var stock in part.PartStocks) stock.PartId = part.Id;
                    partStocks.AddRange(part.PartStocks);
                }
            }
            await Task.Run(() =>
            {
                lock (locker)
                {
                    // Parts, then bodies, then stocks are written with insert or replace, each
                    // call in its own transaction; rows with the same primary key are replaced,
                    // and stored children missing from the lists are left in place.
                    Database.InsertAll(parts, "or replace", true);
                    Database.InsertAll(bodies, "or replace", true);
                    Database.InsertAll(partStocks, "or replace", true);
                }
            });
        }
        /// <summary>
        /// Returns the RefValue of the first default value of type Store, for the given body or for
        /// any body when refBody is empty; no match gives an empty string, never null.
        /// </summary>
        public string GetPartionnedDefaultUserStoreId(string refBody)
        {
            string storeId = null;
            if (string.IsNullOrEmpty(refBody))
            {
                storeId = Database.Table<BodyDefaultValue>()
                                            .FirstOrDefault(o =>
                                                            o.ValueType == "Store")?.RefValue ?? string.Empty;
            }
            else
            {
                storeId = Database.Table<BodyDefaultValue>()
                                            .FirstOrDefault(o =>
                                                            o.ValueType == "Store"
                                                            && o.RefBody.Equals(refBody))?.RefValue ?? string.Empty;
            }
            return storeId ?? string.Empty;
        }

        /// <summary>
        /// Issuers linked to the body, or to any body when refBody is empty.
        /// </summary>
        public List<BackOfficeIssuer> GetPartionnedIssuer(string refBody)
        {
            return GetPartionnedObject<BackOfficeIssuer, BackOfficeIssuerBody>(refBody,
                                                                                 nameof(BackOfficeIssuerBody.RefIssuer));
        }

        public List<OperatingStatus> GetPartionnedOperatingStatus(string refBody)
        {
            return GetPartionnedObject<OperatingStatus, BodyOperatingStatus>(refBody,
                                                                                 nameof(BodyOperatingStatus.RefOperatingStatus));
        }

        public List<WorkPriority> GetPartionnedPriority(string refBody)
        {
            return GetPartionnedObject<WorkPriority, BodyPriority>(refBody,
                                                                         nameof(BodyPriority.RefPriority));
        }

        public List<BackOfficeRecipient> GetPartionnedRecipient(string refBody)
        {
            return GetPartionnedObject<BackOfficeRecipient, BackOfficeRecipientBody>(refBody,
                                                                                        nameof(BackOfficeRecipientBody.RefRecipient));
        }

        public List<Requester> GetPartionnedRequester(string refBody)
        {
            return GetPartionnedObject<Requester, BodyRequester>(refBody,
                                                                        nameof(BodyRequester.RefRequester));
        }

        public List<WorkTechno> GetPartionnedTechno(string refBody)
        {
            return GetPartionnedObject<WorkTechno, BodyTechnology>(refBody,
                                                                            nameof(BodyTechnology.RefTechnology));
        }


        public List<BackOfficeWorkingRequestType> GetPartionnedWorkRequestWorkType(string bodyId)
        {
            // The key column name is given as a literal here and must match the column on the link
            // table.
            return GetPartionnedObject<BackOfficeWorkingRequestType, BackOfficeWorkingRequestTypeBody>(bodyId, "RefWorkingRequestType");
        }

        public List<WorkState> GetPartionnedWorkState(string refBody)
        {
            return GetPartionnedObject<WorkState, BodyAppWorkOrderState>(refBody,
                                                                                nameof(BodyAppWorkOrderState.RefState));
        }
        public List<WorkType> GetPartionnedWorkType(string refBody)
        {
            return GetPartionnedObject<WorkType, BodyWorkType>(refBody,
                                                                        nameof(BodyWorkType.RefWorkType));
        }
        /// <summary>
        /// Table and column names come from the type names, so each type must map to a table of the
        /// same name. For WorkType with BodyWorkType and RefWorkType and a body given, the SQL is
        /// select WorkType.* from WorkType join BodyWorkType on WorkType.Id =
        /// BodyWorkType.RefWorkType where BodyWorkType.RefBody = ?.
        /// </summary>
        private List<TObject> GetPartionnedObject<TObject, TBody>(string refBody,
                                                                        string foreignKeyName)
            where TObject : class, new()
            where TBody : class, new()
        {
            var objectTableName = typeof(TObject).Name;
            var objectBodyTableName = typeof(TBody).Name;

            string sql;
            if (!string.IsNullOrEmpty(refBody))
            {
                sql = string.Format(CultureInfo.CurrentCulture,
                                " select {0}.* " +
                                " from {0} " +
                                " join {1} " +
                                " on {0}.Id = {1}.{2} " +
                                " where {1}.RefBody = ? ",
                            objectTableName, objectBodyTableName, foreignKeyName);
            }
            else
            {
                // Without a body, returns every object referenced by at least one link row,
                // whatever the body.
                sql = string.Format(CultureInfo.CurrentCulture,
                              " select {0}.* " +
                              " from {0} " +
                              " where {0}.Id in ( select distinct {1}.{2} from {1} ) ",
                            objectTableName, objectBodyTableName, foreignKeyName);
            }

            lock (locker)
            {
                // refBody is always passed as the value bound to the single placeholder in the
                // with-body query.
                return Database.Query<TObject>(sql, refBody);
            }

        }

        /// <inheritdoc />
        public async Task DeleteRecipientsAsync(IList<string> recipientsIds)
        {
            // Null or empty input returns without touching the database.
            if (recipientsIds == null || recipientsIds.Count == 0) return;

            await Task.Run(() =>
            {
                lock (locker)
                {
                    // Link rows and recipients are removed in one transaction, so a failure on any
                    // page leaves no page deleted.
                    Database.RunInTransaction(() =>
                    {
                        int count = recipientsIds.Count;
                        // Ids are handled in pages of pageSize; with 250 ids and a page size of
                        // 100, passes 0, 1 and 2 take 100, 100 and 50 ids.
                        for (int pass = 0; pass * pageSize < count; pass++)
                        {

                            //Calcul nombre d’éléments
                            int pageNumber = Math.Min(pageSize, count - (pass * pageSize));
                            // On ne prend que ce dont on a besoin
                            IEnumerable<string> currentIds = recipientsIds.Skip(pass * pageSize).Take(pageNumber);

                            // Link rows are deleted before the recipients they reference.
                            Database.Table<BackOfficeRecipientBody>().Delete((x) => currentIds.Contains(x.RefRecipient));
                            Database.Table<BackOfficeRecipient>().Delete((x) => currentIds.Contains(x.Id));
                        }
                    });
                }
            });
        }

        /// <inheritdoc />
        public async Task<BackOfficeRecipient> GetRecipientLightByCode(string code, string refBody)
        {
            // An empty code returns null without a query.
            if (string.IsNullOrEmpty(code)) return null;
            return await Task.Run(() =>
            {

                // Slot ?1 always holds refBody, or an empty string, and slot ?2 the code, so the
                // numbered placeholders stay right whether or not the body join is added.
                List<string> sqlConditionParameters = new List<string>() { refBody ?? string.Empty };
                string sql = $" select Recipient.* " +
                                               $" from {backOfficeRecipientName} Recipient ";
                if (!string.IsNullOrEmpty(refBody))
                {
                    sql = sql + $" join {backOfficeRecipientBodyName} body " +
                                $" on Recipient.Id = body.RefRecipient and body.RefBody = ?1 ";
                }
                sqlConditionParameters.Add(code);
                // Code comparison is case-insensitive by upper-casing both sides; the first
                // matching row or null is returned.
                sql = sql + $" where upper(Recipient.Code) = upper(?2) ";
                lock (locker)
                {
                    try
                    {
                        return Database.FindWithQuery<BackOfficeRecipient>(sql,
                                                                       sqlConditionParameters.ToArray());
                    }
                    catch (Exception exception)
                    {
                        mvxLog.Trace(exception.Message);
                        mvxLog.Trace(exception.StackTrace);
                        throw;
                    }
                }
            });
        }

        /// <summary>
        /// Returns recipient ids filtered by body, name search and an exclusion list, ordered by
        /// upper-cased last name.
        /// </summary>
        public async Task<IList<ObjectId>> GetRecipientsLightWhere(string search,
                                                         string refBody,
                                                         List<string> notIn)
        {
            return await Task.Run(() =>
            {
                // Parameters are numbered by hand: slot 1 is always refBody, even when the join is
                // not added, and i is advanced regardless so later placeholders start at ?2.
                List<string> sqlConditionParameters = new List<string> { refBody };
                int i = 1;

                string sql = $" select Recipient.Id " +
                               $" from {backOfficeRecipientName} Recipient ";
                if (!string.IsNullOrEmpty(refBody))
                    sql = sql + $" join {backOfficeRecipientBodyName} body " +
                                $" on Recipient.Id = body.RefRecipient and body.RefBody = ?" + i + " ";
                i++;

                // Entered only when at least one of the three conditions below will be added, so
                // the where clause is never empty.
                if (string.IsNullOrEmpty(search) == false || string.IsNullOrEmpty(refBody) || notIn != null && notIn.Any())
                {
                    var conditionOnRecipient = new List<string>();
                    if (!string.IsNullOrEmpty(search))
                    {
                        // % and _ are escaped with ^, matching the escape '^' clause; searching
                        // 50% binds %50^%% and matches a literal 50%.
                        search = search.Replace("%", "^%");
                        search = search.Replace("_", "^_");
                        sqlConditionParameters.Add("%" + search + "%");
                        conditionOnRecipient.Add(
                            " ( upper(Recipient.FirstName) like upper(?" + i + ") escape '^' or upper(Recipient.LastName) like upper(?" + i + ") escape '^' ) ");
                        i++;
                    }

                    if (string.IsNullOrEmpty(refBody))
                    {
                        // Without a body filter, only recipients linked to at least one body are
                        // returned.
                        conditionOnRecipient.Add($" ( select count(body.RefRecipient) from {backOfficeRecipientBodyName} body where body.RefRecipient = Recipient.Id ) > 0");
                    }

                    if (notIn != null && notIn.Any())
                    {
                        var condition = " Recipient.Id not in (";
                        var first = true;
                        var values = string.Empty;
                        // Each excluded id gets its own placeholder; with refBody R, search ab and
                        // notIn [x, y], the values are [R, %ab%, x, y] bound to ?1 to ?4.
                        foreach (var idToExclude in notIn)
                        {
                            if (first)
                                first = false;
                            else
                                values += ", ";
                            values += "?" + i;
                            i++;
                            sqlConditionParameters.Add(idToExclude);
                        }
                        values += ") ";
                        conditionOnRecipient.Add(condition + values);
                    }
                    sql = sql + $" where " + string.Join(" and ", conditionOnRecipient);
                }

                sql += " order by upper(Recipient.LastName) ";

                lock (locker)
                {
                    try
                    {
                        return Database.Query<ObjectId>(sql, sqlConditionParameters.ToArray());
                    }
                    catch (Exception exception)
                    {
                        mvxLog.Trace(exception.Message);
                        throw;
                    }
                }
            });
        }

        /// <inheritdoc />
        public async Task<IList<BackOfficeRecipient>> GetRecipientsWithChilds()
        {
            // Loads all recipients and their bodies in two queries, walking bodies sorted by
            // RefRecipient alongside recipients sorted by Id.
            return await Task.Run(() =>
            {
                lock (locker)
                {
                    IList<BackOfficeRecipient> recipients = Database.Table<BackOfficeRecipient>().OrderBy((x) => x.Id).ToList();
                    if (recipients.Count > 0)
                    {
                        IEnumerator<BackOfficeRecipientBody> bodyEnum = Database.Table<BackOfficeRecipientBody>().OrderBy((x) => x.RefRecipient).GetEnumerator();
                        bodyEnum.MoveNext();
                        foreach (var recipient in recipients)
                        {
                            recipient.Bodies = recipient.Bodies ?? new List<BackOfficeRecipientBody>();
                            SkipUnmatchedChildren(bodyEnum, x => x.RefRecipient, recipient.Id);
                            // Collects consecutive bodies for this recipient and stops at the
                            // first one for another recipient or when Current is null.
                            for (; bodyEnum.Current != null && bodyEnum.Current.RefRecipient == recipient.Id; bodyEnum.MoveNext()) recipient.Bodies.Add(bodyEnum.Current);
                        }
                    }
                    return recipients;
                }
            });
        }

        /// <inheritdoc />
        public async Task<BackOfficeRecipient> GetRecipientWithChilds(string id)
        {
            // An empty id is rejected like null; a lookup that throws InvalidOperationException
            // returns null.
            if (string.IsNullOrEmpty(id)) throw new ArgumentNullException(nameof(id));

            return await Task.Run(() =>
            {
                lock (locker)
                {
                    BackOfficeRecipient recipient;
                    try
                    {

                        recipient = Database.Get<BackOfficeRecipient>(id);

                        if (recipient != null)
                        {
                            recipient.Bodies = Database.Table<BackOfficeRecipientBody>().Where((x) => x.RefRecipient == id)?.ToList() ?? new List<BackOfficeRecipientBody>();
                        }
                        return recipient;
                    }
                    catch (InvalidOperationException)
                    {
                        return null;
                    }
                }
            });
        }

        /// <inheritdoc />
        public async Task SaveRecipientsAsync(IList<BackOfficeRecipient> recipients)
        {
            // Each body's RefRecipient is set from its recipient before recipients and bodies are
            // written with insert or replace, each call in its own transaction under the lock.
            if (recipients == null) throw new ArgumentNullException(nameof(recipients));

            var bodies = new List<BackOfficeRecipientBody>();
            foreach (var recipient in recipients)
            {
                if (recipient.Bodies != null)
                {
                    foreach (var body in recipient.Bodies) body.RefRecipient = recipient.Id;
                    bodies.AddRange(recipient.Bodies);
                }
            }
            await Task.Run(() =>
            {
                lock (locker)
                {
                    Database.InsertAll(recipients, "or replace", true);
                    Database.InsertAll(bodies, "or replace", true);
                }
            });
        }

        #endregion

    }
}
