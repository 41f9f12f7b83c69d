/*
 * Match and copy rules for BodyCustomField, both limited to RefBody and RefCustomField.
 */
using CyveRo.Mobile.Core.Helpers;
using CyveRo.Mobile.Core.Sal;

namespace CyveRo.Mobile.Core.Models
{
    public class BodyCustomFieldComparisonService
        : BackOfficeComparisonService<BodyCustomField>
    {
        /// <summary>
        /// A null on either side returns false before any field is compared; StringHelper decides
        /// which strings count as equal.
        /// </summary>
        public override bool IsEqual(BodyCustomField currentInstance, BodyCustomField backOfficeInstance)
        {
            CurrentInstance = currentInstance;
            BackOfficeInstance = backOfficeInstance;

            if (BackOfficeInstance != null && CurrentInstance != null)
            {
                return StringHelper.StringAreBackOfficeEqual(CurrentInstance.RefBody, BackOfficeInstance.RefBody) &&
                       StringHelper.StringAreBackOfficeEqual(CurrentInstance.RefCustomField, BackOfficeInstance.RefCustomField);
            }

            return false;
        }
    }

    public class BodyCustomFieldSyncService
        : SyncService<BodyCustomField>
    {
        /// <summary>
        /// A null source returns false and changes nothing. Otherwise RefBody is copied with null
        /// turned into an empty string, and RefCustomField is copied unchanged; the target must
        /// then be non-null.
        /// </summary>
        public override bool SyncBaseProperties(BodyCustomField sourceInstance, BodyCustomField targetInstance)
        {
            SourceInstance = sourceInstance;
            TargetInstance = targetInstance;
            if (SourceInstance != null)
            {
                TargetInstance.RefBody = SourceInstance.RefBody ?? string.Empty;
                TargetInstance.RefCustomField = SourceInstance.RefCustomField;
                return true;
            }
            return false;
        }
    }
}
