/*
 * Copies the BodyId and CauseId pair from a source link onto a target link.
 */
using CyveRo.Mobile.Core.Sal;

namespace CyveRo.Mobile.Core.Models
{
    public class BodyCauseSyncService : SyncService<BodyCause>
    {
        public override bool SyncBaseProperties(BodyCause sourceInstance, BodyCause targetInstance)
        {
            SourceInstance = sourceInstance;
            TargetInstance = targetInstance;

            // A null source writes nothing and returns false.
            if (SourceInstance != null)
            {
                // A null BodyId becomes an empty string, while CauseId is copied as it is.
                TargetInstance.BodyId = SourceInstance.BodyId ?? string.Empty;
                TargetInstance.CauseId = SourceInstance.CauseId;

                return true;
            }

            return false;
        }
    }
}
