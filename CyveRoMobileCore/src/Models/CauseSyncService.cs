/*
 * Copies Id and Value from a source cause onto a target cause.
 */
using CyveRo.Mobile.Core.Sal;

namespace CyveRo.Mobile.Core.Models
{
    public class CauseSyncService : SyncService<Cause>
    {
        public override bool SyncBaseProperties(Cause sourceInstance, Cause targetInstance)
        {
            SourceInstance = sourceInstance;
            TargetInstance = targetInstance;

            // A null source writes nothing and returns false; otherwise both fields are copied as
            // they are, nulls included.
            if (SourceInstance != null)
            {
                TargetInstance.Id = SourceInstance.Id;
                TargetInstance.Value = SourceInstance.Value;

                return true;
            }

            return false;
        }
    }
}
