/*
 * Comparison and copy rules for BodyAppWorkOrderState: records match on RefBody and RefState, and
 * syncing copies just those two fields.
 */
using CyveRo.Mobile.Core.Helpers;
using CyveRo.Mobile.Core.Sal;

namespace CyveRo.Mobile.Core.Models
{
    public class BodyAppWorkOrderStateComparisonService
        : BackOfficeComparisonService<BodyAppWorkOrderState>
    {
        /// <summary>
        /// Stores both arguments on the base instance first; if either is null the result is false.
        /// </summary>
        public override bool IsEqual(BodyAppWorkOrderState currentInstance, BodyAppWorkOrderState backOfficeInstance)
        {
            CurrentInstance = currentInstance;
            BackOfficeInstance = backOfficeInstance;

            if (BackOfficeInstance != null && CurrentInstance != null)
            {
                return StringHelper.StringAreBackOfficeEqual(CurrentInstance.RefBody, BackOfficeInstance.RefBody) &&
                       StringHelper.StringAreBackOfficeEqual(CurrentInstance.RefState, BackOfficeInstance.RefState);
            }

            return false;
        }
    }

    public class BodyAppWorkOrderStateSyncService
        : SyncService<BodyAppWorkOrderState>
    {
        /// <summary>
        /// Returns false and leaves the target alone for a null source; otherwise the target must
        /// be non-null. A null RefBody becomes an empty string, while RefState is copied as is,
        /// null included.
        /// </summary>
        public override bool SyncBaseProperties(BodyAppWorkOrderState sourceInstance, BodyAppWorkOrderState targetInstance)
        {
            SourceInstance = sourceInstance;
            TargetInstance = targetInstance;
            if (SourceInstance != null)
            {
                TargetInstance.RefBody = SourceInstance.RefBody ?? string.Empty;
                TargetInstance.RefState = SourceInstance.RefState;
                return true;
            }
            return false;
        }
    }
}
