/*
 * Copies the BodyId and CategoryId pair from a source link onto a target link.
 */
using CyveRo.Mobile.Core.Sal;

namespace CyveRo.Mobile.Core.Models
{
    public class BodyCategorySyncService : SyncService<BodyCategory>
    {
        public override bool SyncBaseProperties(BodyCategory sourceInstance, BodyCategory targetInstance)
        {
            SourceInstance = sourceInstance;
            TargetInstance = targetInstance;

            // A null source writes nothing and returns false.
            if (SourceInstance != null)
            {
                // A null BodyId is stored as an empty string, while CategoryId is copied as it is,
                // null included.
                TargetInstance.BodyId = SourceInstance.BodyId ?? string.Empty;
                TargetInstance.CategoryId = SourceInstance.CategoryId;

                return true;
            }

            return false;
        }
    }
}
