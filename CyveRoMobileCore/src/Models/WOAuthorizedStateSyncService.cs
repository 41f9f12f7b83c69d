/*
 * Copies the two references of an authorized state, RefWO and RefState, from a source onto a
 * target.
 */
using DMA.Common.Interfaces;
using DMA.Common.ModelsAbstractClass;
using DMA.Common.UtilsAbstractClass;
using CyveRo.Mobile.Core.Sal;

namespace CyveRo.Mobile.Core.Models
{
    public class WOAuthorizedStateSyncService : SyncService<WOAuthorizedState>
    {
        #region METHODS
        /// <summary>
        /// Returns false and changes nothing for a null source; otherwise it overwrites both
        /// references, nulls included, and returns true.
        /// </summary>
        public override bool SyncBaseProperties(WOAuthorizedState sourceInstance, WOAuthorizedState targetInstance)
        {
            SourceInstance = sourceInstance;
            TargetInstance = targetInstance;
            if (SourceInstance != null)
            {
                TargetInstance.RefWO = SourceInstance.RefWO;
                TargetInstance.RefState = SourceInstance.RefState;
                return true;
            }
            return false;
        }
        #endregion
    }
}
