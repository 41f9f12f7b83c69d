/*
 * Match and copy rules for BodyRequester, limited to RefBody and RefRequester.
 */
using CyveRo.Mobile.Core.Helpers;
using CyveRo.Mobile.Core.Sal;

namespace CyveRo.Mobile.Core.Models
{
    public class BodyRequesterComparisonService
        : BackOfficeComparisonService<BodyRequester>
    {
        /// <summary>
        /// Keeps the pair on the base instance; if either side is null the result is false, else
        /// RefBody and RefRequester must both compare equal with StringHelper.
        /// </summary>
        public override bool IsEqual(BodyRequester currentInstance, BodyRequester backOfficeInstance)
        {
            CurrentInstance = currentInstance;
            BackOfficeInstance = backOfficeInstance;

            if (BackOfficeInstance != null && CurrentInstance != null)
            {
                return StringHelper.StringAreBackOfficeEqual(CurrentInstance.RefBody, BackOfficeInstance.RefBody) &&
                       StringHelper.StringAreBackOfficeEqual(CurrentInstance.RefRequester, BackOfficeInstance.RefRequester);
            }

            return false;
        }
    }

    public class BodyRequesterSyncService
        : SyncService<BodyRequester>
    {
        /// <summary>
        /// A null source yields false and no writes. Otherwise the non-null target receives
        /// RefBody, with null mapped to an empty string, and RefRequester unchanged; a source with
        /// RefBody null ends as target RefBody "".
        /// </summary>
        public override bool SyncBaseProperties(BodyRequester sourceInstance, BodyRequester targetInstance)
        {
            SourceInstance = sourceInstance;
            TargetInstance = targetInstance;
            if (SourceInstance != null)
            {
                TargetInstance.RefBody = SourceInstance.RefBody ?? string.Empty;
                TargetInstance.RefRequester = SourceInstance.RefRequester;
                return true;
            }
            return false;
        }
    }
}
