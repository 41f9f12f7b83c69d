/*
 * Copies the BodyId and EffectId pair from a source link onto a target link.
 */
using CyveRo.Mobile.Core.Sal;

namespace CyveRo.Mobile.Core.Models
{
    public class BodyEffectSyncService : SyncService<BodyEffect>
    {
        public override bool SyncBaseProperties(BodyEffect sourceInstance, BodyEffect targetInstance)
        {
            SourceInstance = sourceInstance;
            TargetInstance = targetInstance;

            // A null source writes nothing and returns false.
            if (SourceInstance != null)
            {
                // A null BodyId becomes an empty string, while EffectId is copied as it is.
                TargetInstance.BodyId = SourceInstance.BodyId ?? string.Empty;
                TargetInstance.EffectId = SourceInstance.EffectId;

                return true;
            }

            return false;
        }
    }
}
