/*
 * Copies the AssetFamillyId and EffectId pair from a source link onto a target link.
 */
using CyveRo.Mobile.Core.Sal;

namespace CyveRo.Mobile.Core.Models
{
    public class AssetFamilyEffectSyncService : SyncService<AssetFamilyEffect>
    {
        public override bool SyncBaseProperties(AssetFamilyEffect sourceInstance, AssetFamilyEffect targetInstance)
        {
            SourceInstance = sourceInstance;
            TargetInstance = targetInstance;

            // With a null source nothing is written and false is returned; otherwise both ids are
            // copied as they are, nulls included, and true is returned.
            if (SourceInstance != null)
            {
                TargetInstance.AssetFamillyId = SourceInstance.AssetFamillyId;
                TargetInstance.EffectId = SourceInstance.EffectId;

                return true;
            }

            return false;
        }
    }
}
