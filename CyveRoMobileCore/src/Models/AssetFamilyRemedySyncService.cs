/*
 * Copies the AssetFamillyId and RemedyId pair from a source link onto a target link.
 */
using CyveRo.Mobile.Core.Sal;

namespace CyveRo.Mobile.Core.Models
{
    public class AssetFamilyRemedySyncService : SyncService<AssetFamilyRemedy>
    {
        public override bool SyncBaseProperties(AssetFamilyRemedy sourceInstance, AssetFamilyRemedy targetInstance)
        {
            SourceInstance = sourceInstance;
            TargetInstance = targetInstance;

            // With a null source nothing is written and false is returned; otherwise both ids are
            // copied as they are, nulls included, and true is returned.
            if (SourceInstance != null)
            {
                TargetInstance.AssetFamillyId = SourceInstance.AssetFamillyId;
                TargetInstance.RemedyId = SourceInstance.RemedyId;

                return true;
            }

            return false;
        }
    }
}
