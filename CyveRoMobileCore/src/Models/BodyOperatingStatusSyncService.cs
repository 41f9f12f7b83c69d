/*
 * Match and copy rules for BodyOperatingStatus, both restricted to RefBody and RefOperatingStatus.
 */
using CyveRo.Mobile.Core.Helpers;
using CyveRo.Mobile.Core.Sal;

namespace CyveRo.Mobile.Core.Models
{
    public class BodyOperatingStatusComparisonService
        : BackOfficeComparisonService<BodyOperatingStatus>
    {
        /// <summary>
        /// Saves the pair on the base, then compares both references with StringHelper; a missing
        /// current or back office instance gives false.
        /// </summary>
        public override bool IsEqual(BodyOperatingStatus currentInstance, BodyOperatingStatus backOfficeInstance)
        {
            CurrentInstance = currentInstance;
            BackOfficeInstance = backOfficeInstance;

            if (BackOfficeInstance != null && CurrentInstance != null)
            {
                return StringHelper.StringAreBackOfficeEqual(CurrentInstance.RefBody, BackOfficeInstance.RefBody) &&
                       StringHelper.StringAreBackOfficeEqual(CurrentInstance.RefOperatingStatus, BackOfficeInstance.RefOperatingStatus);
            }

            return false;

        }
    }

    public class BodyOperatingStatusSyncService
        : SyncService<BodyOperatingStatus>
    {
        /// <summary>
        /// Returns false for a null source, with the target untouched. Otherwise the target, which
        /// must not be null, gets RefBody with null replaced by an empty string, and
        /// RefOperatingStatus exactly as the source has it.
        /// </summary>
        public override bool SyncBaseProperties(BodyOperatingStatus sourceInstance, BodyOperatingStatus targetInstance)
        {
            SourceInstance = sourceInstance;
            TargetInstance = targetInstance;
            if (SourceInstance != null)
            {
                TargetInstance.RefBody = SourceInstance.RefBody ?? string.Empty;
                TargetInstance.RefOperatingStatus = SourceInstance.RefOperatingStatus;
                return true;
            }
            return false;
        }
    }
}
