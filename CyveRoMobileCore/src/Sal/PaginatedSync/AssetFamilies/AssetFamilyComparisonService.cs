/*
 * Applies the same check to asset families. IsEqual stores both instances, returns false if either
 * is null, then requires Id, Code and Name to match through StringHelper and both body lists to
 * hold the same BodyIds.
 */
using System.Linq;
using CyveRo.Mobile.Core.Helpers;
using CyveRo.Mobile.Core.Models;

namespace CyveRo.Mobile.Core.Sal.PaginatedSync.AssetFamilies
{
	public class AssetFamilyComparisonService : BackOfficeComparisonService<BackOfficeAssetFamily>
	{
		public override bool IsEqual(BackOfficeAssetFamily currentInstance, BackOfficeAssetFamily backOfficeInstance)
		{
			CurrentInstance = currentInstance;
			BackOfficeInstance = backOfficeInstance;

			if (BackOfficeInstance != null &&
				CurrentInstance != null)
				return BaseIsBackOfficeEqual() && BodiesAreBackOfficeEqual();
			else
				return false;
		}

		private bool BaseIsBackOfficeEqual()
		{
			return StringHelper.StringAreBackOfficeEqual(CurrentInstance.Id, BackOfficeInstance.Id) &&
				   StringHelper.StringAreBackOfficeEqual(CurrentInstance.Code, BackOfficeInstance.Code) &&
				   StringHelper.StringAreBackOfficeEqual(CurrentInstance.Name, BackOfficeInstance.Name);
		}

		private bool BodiesAreBackOfficeEqual()
		{

			int p1Size = CurrentInstance.Bodies?.Count ?? 0;
			int p2Size = BackOfficeInstance.Bodies?.Count ?? 0;

			if (p1Size != p2Size)
				return false;

			if (p1Size == 0)
				return true;

			// With counts already equal, each local BodyId must occur among the back-office
			// bodies: ids {a,b} against {b,a} match, while against {a,c} they fail.
			foreach (var originalBody in CurrentInstance.Bodies)
			{
				var modifiedBody = BackOfficeInstance.Bodies.FirstOrDefault(x => x.BodyId == originalBody.BodyId);

				if (modifiedBody == null)
					return false;
			}

			return true;
		}
	}
}
