using CyveRo.Mobile.Core.Helpers;
using CyveRo.Mobile.Core.Models;
using CyveRo.Mobile.Core.Sal;

namespace CyveRo.Mobile.Core.Models
{
	/// <summary>
	/// This class is a service class providing methods not really linked to the view model itself. It's the goal of a service class, really.
	/// </summary>
	public class LanguageComparisonService : BackOfficeComparisonService<Language>
	{
		public override bool IsEqual(Language currentInstance, Language backOfficeInstance)
		{
			CurrentInstance = currentInstance;
			BackOfficeInstance = backOfficeInstance;

			// A null on either side means the two are not equal. Id and Value are compared with
			// the back-office string rule.
			if (BackOfficeInstance != null && CurrentInstance != null)
				return StringHelper.StringAreBackOfficeEqual(CurrentInstance.Id, BackOfficeInstance.Id) &&
					   StringHelper.StringAreBackOfficeEqual(CurrentInstance.Value, BackOfficeInstance.Value);

			return false;
		}
	}
}
