using CyveRo.Mobile.Core.Models;
using CyveRo.Mobile.Core.Sal;

namespace CyveRo.Mobile.Core.Models
{
	/// <summary>
	/// This class is a service class providing methods not really linked to the view model itself. It's the goal of a service class, really.
	/// </summary>
	public class InventoryStateSyncService : SyncService<InventoryState>
	{
		/// <summary>
		/// Applies the source instance's properties to the target instance.
		/// </summary>
		/// <returns>True to continue using the automatic base properties sync.</returns>
		/// <param name="sourceInstance">Source instance.</param>
		/// <param name="targetInstance">Target instance.</param>
		public override bool SyncBaseProperties(InventoryState sourceInstance, InventoryState targetInstance)
		{
			// Both instances are stored on the service before anything is copied.
			SourceInstance = sourceInstance;
			TargetInstance = targetInstance;

			// doing custom sync here, as the view's current instance is handled diferently.
			if (SourceInstance != null)
			{
				// Null source fields become empty strings, so the target never holds a null Id or
				// Value.
				TargetInstance.Id = SourceInstance.Id ?? string.Empty;
				TargetInstance.Value = SourceInstance.Value ?? string.Empty;

				// True lets the automatic base sync continue. A null source returns false and
				// leaves the target unchanged.
				return true;
			}

			// A null target with a non-null source would throw at the assignment above.
			return false;
		}
	}
}
