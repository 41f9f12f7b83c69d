/*
 * Copies only the state reference from one authorized work-order state to another. A null source
 * returns false, and a non-null source requires a non-null target.
 */
using CyveRo.Mobile.Core.Models;

namespace CyveRo.Mobile.Core.Sal
{
    public class WorkOrderAuthorizedStateSyncService : SyncService<WOAuthorizedState>
    {
        public override bool SyncBaseProperties(WOAuthorizedState sourceInstance, WOAuthorizedState targetInstance)
        {
            SourceInstance = sourceInstance;
            TargetInstance = targetInstance;

            if (SourceInstance != null)
            {
                TargetInstance.RefState = SourceInstance.RefState;

                return true;
            }
            return false;
        }
    }
}
