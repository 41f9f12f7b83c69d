/*
 * Decides whether a local asset criticality matches its back-office counterpart. IsEqual first
 * stores both instances in base-class properties, then compares scalar fields and the body lists.
 * The private checks read those properties, so they rely on IsEqual having set them, and a null on
 * either side returns false before they run.
 */
using System.Linq;
using CyveRo.Mobile.Core.Helpers;
using CyveRo.Mobile.Core.Models;

namespace CyveRo.Mobile.Core.Sal.PaginatedSync.AssetCriticalities
{
	public class AssetCriticalityComparisonService : BackOfficeComparisonService<BackOfficeAssetCriticality>
	{
		public override bool IsEqual(BackOfficeAssetCriticality currentInstance, BackOfficeAssetCriticality backOfficeInstance)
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
				   StringHelper.StringAreBackOfficeEqual(CurrentInstance.Name, BackOfficeInstance.Name) &&
				   StringHelper.StringAreBackOfficeEqual(CurrentInstance.PriorityId, BackOfficeInstance.PriorityId) &&
				   CurrentInstance.Color == BackOfficeInstance.Color;
		}

		private bool BodiesAreBackOfficeEqual()
		{

			// A null body list counts as zero, so a null list and an empty one compare equal, and
			// differing counts fail at once.
			int p1Size = CurrentInstance.Bodies?.Count ?? 0;
			int p2Size = BackOfficeInstance.Bodies?.Count ?? 0;

			if (p1Size != p2Size)
				return false;

			if (p1Size == 0)
				return true;

			// Only BodyId membership is checked, and one way: each local body needs a back-office
			// body with the same id; body contents are not compared.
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
