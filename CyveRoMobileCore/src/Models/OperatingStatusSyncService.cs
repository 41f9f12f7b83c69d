using CyveRo.Mobile.Core.Models;
using CyveRo.Mobile.Core.Sal;

namespace CyveRo.Mobile.Core.Models
{
	/// <summary>
	/// This class is a service class providing methods not really linked to the view model itself. It's the goal of a service class, really.
	/// </summary>
	public class OperatingStatusSyncService : SyncService<OperatingStatus>
	{
		/// <summary>
		/// Applies the source instance's properties to the target instance.
		/// </summary>
		/// <returns>True to continue using the automatic base properties sync.</returns>
		/// <param name="sourceInstance">Source instance.</param>
		/// <param name="targetInstance">Target instance.</param>
		public override bool SyncBaseProperties(OperatingStatus sourceInstance, OperatingStatus targetInstance)
		{
			SourceInstance = sourceInstance;
			TargetInstance = targetInstance;

			// doing custom sync here, as the view's current instance is handled diferently.
			if (SourceInstance != null)
			{
				// Unlike the other sync services, nulls are copied as they are, so the target can
				// end up with a null Id or Value.
				TargetInstance.Id = SourceInstance.Id;
				TargetInstance.Value = SourceInstance.Value;

				// True lets the automatic base sync continue. A null source returns false.
				return true;
			}

			return false;
		}
	}
}
