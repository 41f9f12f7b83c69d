/*
 * Match and copy rules for ControlParam: unlike the body link rules, Id itself is compared and
 * copied, together with IsRequired.
 */
using CyveRo.Mobile.Core.Helpers;
using CyveRo.Mobile.Core.Sal;

namespace CyveRo.Mobile.Core.Models
{
    public class ControlParamComparisonService
        : BackOfficeComparisonService<ControlParam>
    {
        /// <summary>
        /// Stores both arguments on the base; returns false if either is null, otherwise Id must
        /// match under StringHelper and IsRequired must match exactly.
        /// </summary>
        public override bool IsEqual(ControlParam currentInstance, ControlParam backOfficeInstance)
        {
            CurrentInstance = currentInstance;
            BackOfficeInstance = backOfficeInstance;

            if (BackOfficeInstance != null && CurrentInstance != null)
            {
                return StringHelper.StringAreBackOfficeEqual(CurrentInstance.Id, BackOfficeInstance.Id) &&
                       CurrentInstance.IsRequired == BackOfficeInstance.IsRequired;
            }

            return false;
        }
    }

    public class ControlParamSyncService : SyncService<ControlParam>
    {
        /// <summary>
        /// A null source gives false with no writes; otherwise the non-null target takes the source
        /// Id and IsRequired.
        /// </summary>
        public override bool SyncBaseProperties(ControlParam sourceInstance, ControlParam targetInstance)
        {
            SourceInstance = sourceInstance;
            TargetInstance = targetInstance;

            if (SourceInstance != null)
            {
                TargetInstance.Id = SourceInstance.Id;
                TargetInstance.IsRequired = SourceInstance.IsRequired;
                return true;
            }
            return false;
        }
    }
}
