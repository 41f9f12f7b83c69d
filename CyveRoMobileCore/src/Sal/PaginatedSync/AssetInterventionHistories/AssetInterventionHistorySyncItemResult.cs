/*
 * Holds one intervention-history sync's outcome: histories to save and ids to delete, each list
 * created empty and not reassignable.
 */
using System.Collections.Generic;
using CyveRo.Mobile.Core.Interfaces;
using CyveRo.Mobile.Core.Models;

namespace CyveRo.Mobile.Core.Sal.PaginatedSync.AssetInterventionHistories
{
	public class AssetInterventionHistorySyncItemResult : ISyncItemResult<BackOfficeAssetInterventionHistory>
	{
		public List<string> ToDelete { get; } = new List<string>();
		public List<BackOfficeAssetInterventionHistory> ToSave { get; } = new List<BackOfficeAssetInterventionHistory>();
	}
}
