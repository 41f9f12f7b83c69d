/*
 * Builds the SQL text that lists back office work order ids for the list screen, with their object
 * type, due start date and priority color. The callers' flags and search text choose which filters
 * go into the where clause. The helper's returned fragments are placed into the query for user and
 * search values. The method only returns the text; it does not run it.
 */
using System.Collections.Generic;
using System.Linq;
using SQLite;
using CyveRo.Mobile.Core.Models;

namespace CyveRo.Mobile.Core.DL
{
    public partial class CyveRoMobileDatabase : Interfaces.IDBService
    {
        private string GetBackOfficeWorkOrdersIdQuery(bool myElements, bool modified, bool inError, bool toSync, bool withFile, string searchText, string userId, Interfaces.ISqlQueryHelper helper)
        {
            // The left join on WorkReport gives one row for each report that points at a work
            // order, and one row with null wr columns when no report does. Priority falls back to
            // 4 when no WorkPriority row matches or its color is null.
            var query = $" select wo.Id as Id, '{backOfficeWorkOrderTableName}' as ObjectType, wo.DueStartDateUtc as BeginDateUtc,"
                        + "   coalesce(wop.PriorityColor, 4) as Priority "
                        + $" from {backOfficeWorkOrderTableName} wo "
                        + " left join WorkType wowt on wowt.Id = wo.RefType "
                        + " left join WorkState wows on wows.Id = wo.RefState "
                        + " left join WorkPriority wop on wop.Id = wo.RefPriority "
                        + " left join WorkReport wr on wr.RefWO = wo.Id "
                        + " left join WorkType wrwt on wrwt.Id = wr.RefType "
                        + " left join WorkState wrws on wrws.Id = wr.RefState"
                        + " left join BackofficeAsset woAsset on wo.AssetId = woAsset.Id";

            // With no flag set and a null or empty search text, no where clause is added, so every
            // joined row is returned.
            if (myElements || modified || inError || toSync || withFile
                || !string.IsNullOrEmpty(searchText))
            {
                // The entries are joined with "and", so a row must pass every selected filter.
                var whereConditions = new List<string>();
                if (myElements)
                    whereConditions.Add(helper.AddParameter(@" (select count(uwl.Id) from UserInWosLine uwl where uwl.RefWo = wo.Id and uwl.RefUser = {0} ) > 0", userId));
                // A report must exist and not yet be marked for sync.
                if (modified)
                    whereConditions.Add(" ( wr.Id is not null and wr.SyncWanted = 0)");
                if (inError)
                    whereConditions.Add(" wr.HasSyncError = 1 ");
                if (toSync)
                    whereConditions.Add("  wr.SyncWanted = 1 ");
                if (withFile)
                    whereConditions.Add(" (select count(wof.Id) from WOFile wof where wof.RefWo = wo.Id ) > 0");
                if (!string.IsNullOrEmpty(searchText))
                {
                    var conditions = new List<string>();
                    conditions.Add(helper.AddLikeParameters("wo.Title", searchText)); 
                    conditions.Add(helper.AddLikeParameters("wo.Code", searchText)); 
                    conditions.Add(helper.AddLikeParameters("wo.AssetCode", searchText));
                    conditions.Add(helper.AddLikeParameters("wo.AssetPlaceName", searchText));
                    // State is matched on the work order's own state only when it has no report,
                    // and on the report's state otherwise. For example, a row with a report can
                    // match only through wrws.Value.
                    conditions.Add($" (wr.id is null and {helper.AddLikeParameters("wows.Value", searchText)} ) " +
                        $" or (wr.id is not null and {helper.AddLikeParameters("wrws.Value", searchText)} ) "); 
                    conditions.Add($" ( wr.id is null and {helper.AddLikeParameters("wowt.Value", searchText)} ) " +
                        $" or (wr.id is not null and {helper.AddLikeParameters("wrwt.Value", searchText)} ) ");
                    conditions.Add(helper.AddLikeParameters("woAsset.Code", searchText));
                    conditions.Add(helper.AddLikeParameters("woAsset.Designation", searchText));
                    // Search matches are combined with "or" inside one parenthesised group, so a
                    // hit in any column is enough. The group then acts as a single filter beside
                    // the others.
                    var orConditions = string.Join(" or ", conditions);
                    whereConditions.Add($" ( {orConditions} ) ");
                }
                query += " where " + string.Join(" and ", whereConditions); 
            }

            return query;
        }
    }
}
