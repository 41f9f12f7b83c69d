/*
 * Match and copy rules for BodyTechnology on RefBody and RefTechnology.
 */
using CyveRo.Mobile.Core.Helpers;
using CyveRo.Mobile.Core.Sal;

namespace CyveRo.Mobile.Core.Models
{
    public class BodyTechnologyComparisonService
       : BackOfficeComparisonService<BodyTechnology>
    {
        /// <summary>
        /// Saves the pair on the base; returns false when either is null, else true only if both
        /// references match under StringHelper.
        /// </summary>
        public override bool IsEqual(BodyTechnology currentInstance, BodyTechnology backOfficeInstance)
        {
            CurrentInstance = currentInstance;
            BackOfficeInstance = backOfficeInstance;

            if (BackOfficeInstance != null && CurrentInstance != null)
            {
                return StringHelper.StringAreBackOfficeEqual(CurrentInstance.RefBody, BackOfficeInstance.RefBody) &&
                       StringHelper.StringAreBackOfficeEqual(CurrentInstance.RefTechnology, BackOfficeInstance.RefTechnology);
            }

            return false;
        }
    }

    public class BodyTechnologySyncService
        : SyncService<BodyTechnology>
    {
        /// <summary>
        /// With a null source it writes nothing and returns false. Otherwise the target, which must
        /// be non-null, takes RefBody with null turned into an empty string, and RefTechnology as
        /// is, null included.
        /// </summary>
        public override bool SyncBaseProperties(BodyTechnology sourceInstance, BodyTechnology targetInstance)
        {
            SourceInstance = sourceInstance;
            TargetInstance = targetInstance;
            if (SourceInstance != null)
            {
                TargetInstance.RefBody = SourceInstance.RefBody ?? string.Empty;
                TargetInstance.RefTechnology = SourceInstance.RefTechnology;
                return true;
            }
            return false;
        }
    }
}
