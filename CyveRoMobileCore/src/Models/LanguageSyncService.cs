using CyveRo.Mobile.Core.Models;
using CyveRo.Mobile.Core.Sal;

namespace CyveRo.Mobile.Core.Models
{
	/// <summary>
	/// This class is a service class providing methods not really linked to the view model itself. It's the goal of a service class, really.
	/// </summary>
	public class LanguageSyncService : SyncService<Language>
	{
		/// <summary>
		/// Applies the source instance's properties to the target instance.
		/// </summary>
		/// <returns>True to continue using the automatic base properties sync.</returns>
		/// <param name="sourceInstance">Source instance.</param>
		/// <param name="targetInstance">Target instance.</param>
		public override bool SyncBaseProperties(Language sourceInstance, Language targetInstance)
		{
			SourceInstance = sourceInstance;
			TargetInstance = targetInstance;

			// doing custom sync here, as the view's current instance is handled diferently.
			if (SourceInstance != null)
			{
				// Null source values become empty strings on the target.
				TargetInstance.Id = SourceInstance.Id ?? string.Empty;
				TargetInstance.Value = SourceInstance.Value ?? string.Empty;

				// True keeps the automatic base sync going. A null source returns false and copies
				// nothing.
				return true;
			}

			return false;
		}
	}
}
