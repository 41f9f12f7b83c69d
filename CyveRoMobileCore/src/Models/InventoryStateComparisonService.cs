using CyveRo.Mobile.Core.Helpers;
using CyveRo.Mobile.Core.Models;
using CyveRo.Mobile.Core.Sal;

namespace CyveRo.Mobile.Core.Models
{
	/// <summary>
	/// This class is a service class providing methods not really linked to the view model itself. It's the goal of a service class, really.
	/// </summary>
	public class InventoryStateComparisonService : BackOfficeComparisonService<InventoryState>
	{
		public override bool IsEqual(InventoryState currentInstance, InventoryState backOfficeInstance)
		{
			// The arguments are kept on the service before they are compared, so its state
			// reflects the last call.
			CurrentInstance = currentInstance;
			BackOfficeInstance = backOfficeInstance;

			// If either side is null the result is false, even when both are null. Id and Value
			// must both match under the back-office string rule.
			if (BackOfficeInstance != null && CurrentInstance != null)
				return StringHelper.StringAreBackOfficeEqual(CurrentInstance.Id, BackOfficeInstance.Id) &&
					   StringHelper.StringAreBackOfficeEqual(CurrentInstance.Value, BackOfficeInstance.Value);

			return false;
		}
	}
}
