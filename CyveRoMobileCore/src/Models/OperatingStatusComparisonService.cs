using CyveRo.Mobile.Core.Helpers;
using CyveRo.Mobile.Core.Models;
using CyveRo.Mobile.Core.Sal;

namespace CyveRo.Mobile.Core.Models
{
	/// <summary>
	/// This class is a service class providing methods not really linked to the view model itself. It's the goal of a service class, really.
	/// </summary>
	public class OperatingStatusComparisonService : BackOfficeComparisonService<OperatingStatus>
	{
		public override bool IsEqual(OperatingStatus currentInstance, OperatingStatus backOfficeInstance)
		{
			CurrentInstance = currentInstance;
			BackOfficeInstance = backOfficeInstance;

			// If either instance is null the result is false. Id and Value must both match.
			if (BackOfficeInstance != null && CurrentInstance != null)
				return StringHelper.StringAreBackOfficeEqual(CurrentInstance.Id, BackOfficeInstance.Id) &&
					   StringHelper.StringAreBackOfficeEqual(CurrentInstance.Value, BackOfficeInstance.Value);

			return false;
		}
	}
}
