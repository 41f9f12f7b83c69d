/*
 * Copies the BodyId and RemedyId pair from a source link onto a target link.
 */
using CyveRo.Mobile.Core.Sal;

namespace CyveRo.Mobile.Core.Models
{
    public class BodyRemedySyncService : SyncService<BodyRemedy>
    {
        public override bool SyncBaseProperties(BodyRemedy sourceInstance, BodyRemedy targetInstance)
        {
            SourceInstance = sourceInstance;
            TargetInstance = targetInstance;

            // A null source writes nothing and returns false.
            if (SourceInstance != null)
            {
                // A null BodyId becomes an empty string, while RemedyId is copied as it is.
                TargetInstance.BodyId = SourceInstance.BodyId ?? string.Empty;
                TargetInstance.RemedyId = SourceInstance.RemedyId;

                return true;
            }

            return false;
        }
    }
}
