/*
 * Match and copy rules for BodyPriority over RefBody and RefPriority.
 */
using CyveRo.Mobile.Core.Helpers;
using CyveRo.Mobile.Core.Sal;

namespace CyveRo.Mobile.Core.Models
{
    public class BodyPriorityComparisonService
        : BackOfficeComparisonService<BodyPriority>
    {
        /// <summary>
        /// Records both arguments on the base; if either is null the answer is false, otherwise
        /// both references must match under StringHelper.
        /// </summary>
        public override bool IsEqual(BodyPriority currentInstance, BodyPriority backOfficeInstance)
        {
            CurrentInstance = currentInstance;
            BackOfficeInstance = backOfficeInstance;

            if (BackOfficeInstance != null && CurrentInstance != null)
            {
                return StringHelper.StringAreBackOfficeEqual(CurrentInstance.RefBody, BackOfficeInstance.RefBody) &&
                       StringHelper.StringAreBackOfficeEqual(CurrentInstance.RefPriority, BackOfficeInstance.RefPriority);
            }

            return false;
        }
    }

    public class BodyPrioritySyncService
        : SyncService<BodyPriority>
    {
        /// <summary>
        /// Returns false for a null source without writing anything. For a non-null source the
        /// target must exist; a null RefBody turns into an empty string, and RefPriority is copied
        /// verbatim.
        /// </summary>
        public override bool SyncBaseProperties(BodyPriority sourceInstance, BodyPriority targetInstance)
        {
            SourceInstance = sourceInstance;
            TargetInstance = targetInstance;
            if (SourceInstance != null)
            {
                TargetInstance.RefBody = SourceInstance.RefBody ?? string.Empty;
                TargetInstance.RefPriority = SourceInstance.RefPriority;
                return true;
            }
            return false;
        }
    }
}
