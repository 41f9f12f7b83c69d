/*
 * Holds one asset-family sync's outcome: families to save, family ids to delete and removed bodies
 * to delete, each list created empty and not reassignable.
 */
using System.Collections.Generic;
using CyveRo.Mobile.Core.Interfaces;
using CyveRo.Mobile.Core.Models;

namespace CyveRo.Mobile.Core.Sal.PaginatedSync.AssetFamilies
{
	public class AssetFamilySyncItemResult : ISyncItemResult<BackOfficeAssetFamily>
	{
		public List<string> ToDelete { get; } = new List<string>();
		public List<BackOfficeAssetFamilyBody> ToDeleteBodies { get; } = new List<BackOfficeAssetFamilyBody>();
		public List<BackOfficeAssetFamily> ToSave { get; } = new List<BackOfficeAssetFamily>();
	}
}
