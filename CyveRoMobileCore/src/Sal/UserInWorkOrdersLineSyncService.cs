/*
 * Copies only the user reference from one work-order user line to another. A null source returns
 * false and leaves the target as it was.
 */
using CyveRo.Mobile.Core.Models;

namespace CyveRo.Mobile.Core.Sal
{
    public class UserInWorkOrdersLineSyncService : SyncService<UserInWosLine>
    {
        public override bool SyncBaseProperties(UserInWosLine sourceInstance, UserInWosLine targetInstance)
        {
            SourceInstance = sourceInstance;
            TargetInstance = targetInstance;

            if (SourceInstance != null)
            {
                TargetInstance.RefUser = SourceInstance.RefUser;

                return true;
            }

            return false;
        }
    }
}
