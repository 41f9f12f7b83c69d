/*
 * Match and copy rules for BodyWorkType on RefBody and RefWorkType.
 */
using CyveRo.Mobile.Core.Helpers;
using CyveRo.Mobile.Core.Sal;

namespace CyveRo.Mobile.Core.Models
{
    public class BodyWorkTypeComparisonService
        : BackOfficeComparisonService<BodyWorkType>
    {
        /// <summary>
        /// The pair is stored on the base first; a null side gives false, otherwise both references
        /// are compared with StringHelper.
        /// </summary>
        public override bool IsEqual(BodyWorkType currentInstance, BodyWorkType backOfficeInstance)
        {
            CurrentInstance = currentInstance;
            BackOfficeInstance = backOfficeInstance;

            if (BackOfficeInstance != null && CurrentInstance != null)
            {
                return StringHelper.StringAreBackOfficeEqual(CurrentInstance.RefBody, BackOfficeInstance.RefBody) &&
                       StringHelper.StringAreBackOfficeEqual(CurrentInstance.RefWorkType, BackOfficeInstance.RefWorkType);
            }

            return false;
        }
    }
    public class BodyWorkTypeSyncService
        : SyncService<BodyWorkType>
    {
        /// <summary>
        /// Returns false with no writes for a null source. Otherwise the target, which must be
        /// non-null, gets RefBody with null replaced by an empty string, and RefWorkType copied
        /// exactly, null included.
        /// </summary>
        public override bool SyncBaseProperties(BodyWorkType sourceInstance, BodyWorkType targetInstance)
        {
            SourceInstance = sourceInstance;
            TargetInstance = targetInstance;
            if (SourceInstance != null)
            {
                TargetInstance.RefBody = SourceInstance.RefBody ?? string.Empty;
                TargetInstance.RefWorkType = SourceInstance.RefWorkType;
                return true;
            }
            return false;
        }
    }
}
