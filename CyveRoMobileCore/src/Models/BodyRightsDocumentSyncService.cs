/*
 * Match and copy rules for BodyRightDocument over DocumentName, Value and BodyId, the raw fields
 * the model stores and parses its codes from.
 */
using CyveRo.Mobile.Core.Helpers;
using CyveRo.Mobile.Core.Sal;

namespace CyveRo.Mobile.Core.Models
{
    public class BodyRightDocumentComparisonService
        : BackOfficeComparisonService<BodyRightDocument>
    {
        /// <summary>
        /// Both arguments are kept on the base; a null side returns false, otherwise all three
        /// strings must match under StringHelper.
        /// </summary>
        public override bool IsEqual(BodyRightDocument currentInstance, BodyRightDocument backOfficeInstance)
        {
            CurrentInstance = currentInstance;
            BackOfficeInstance = backOfficeInstance;

            if (BackOfficeInstance != null && CurrentInstance != null)
            {
                return StringHelper.StringAreBackOfficeEqual(CurrentInstance.DocumentName, BackOfficeInstance.DocumentName) &&
                       StringHelper.StringAreBackOfficeEqual(CurrentInstance.Value, BackOfficeInstance.Value) &&
                       StringHelper.StringAreBackOfficeEqual(CurrentInstance.BodyId, BackOfficeInstance.BodyId);
            }

            return false;
        }
    }

    public class BodyRightDocumentSyncService
        : SyncService<BodyRightDocument>
    {
        /// <summary>
        /// A null source returns false and leaves the target untouched. Otherwise the three fields
        /// are copied with no null-to-empty mapping. Because DocumentName and Value go through
        /// their setters, the target's cached DocumentCode and RightCode are cleared and reparsed
        /// on the next read.
        /// </summary>
        public override bool SyncBaseProperties(BodyRightDocument sourceInstance, BodyRightDocument targetInstance)
        {
            SourceInstance = sourceInstance;
            TargetInstance = targetInstance;
            if (SourceInstance != null)
            {
                TargetInstance.DocumentName = SourceInstance.DocumentName;
                TargetInstance.Value = SourceInstance.Value;
                TargetInstance.BodyId = SourceInstance.BodyId;
                return true;
            }
            return false;
        }
    }
}
