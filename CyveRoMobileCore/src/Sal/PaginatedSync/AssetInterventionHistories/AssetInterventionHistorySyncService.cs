/*
 * Copies downloaded intervention-history fields onto a local instance, and returns false without
 * touching the target when the source is null.
 */
using CyveRo.Mobile.Core.Models;

namespace CyveRo.Mobile.Core.Sal.PaginatedSync.AssetInterventionHistories
{
	public class AssetInterventionHistorySyncService : SyncWithChildsService<BackOfficeAssetInterventionHistory, AssetInterventionHistorySyncItemResult>
	{
		public override bool SyncBaseProperties(BackOfficeAssetInterventionHistory sourceInstance, BackOfficeAssetInterventionHistory targetInstance, AssetInterventionHistorySyncItemResult syncResult)
		{
			SourceInstance = sourceInstance;
			TargetInstance = targetInstance;

			if (SourceInstance != null)
			{
				// Each string field falls back to empty when null. EndDate is copied as is, and
				// AssetId is left alone; the paginated sync service sets it when saving.
				TargetInstance.Id = SourceInstance.Id ?? string.Empty;
				TargetInstance.Code = SourceInstance.Code ?? string.Empty;
				TargetInstance.Title = SourceInstance.Title ?? string.Empty;
				TargetInstance.LastTechnicianId = SourceInstance.LastTechnicianId ?? string.Empty;
				TargetInstance.StateId = SourceInstance.StateId ?? string.Empty;
				TargetInstance.TechnologyId = SourceInstance.TechnologyId ?? string.Empty;
				TargetInstance.TypeId = SourceInstance.TypeId ?? string.Empty;
				TargetInstance.EndDate = SourceInstance.EndDate;

				return true;
			}
			else
				return false;
		}
	}
}
