/*
 * Match and copy rules for BodyDefaultValue over ValueType, RefBody and RefValue. The GUID Id is
 * neither compared nor copied, so the target keeps its own key.
 */
using CyveRo.Mobile.Core.Helpers;
using CyveRo.Mobile.Core.Sal;

namespace CyveRo.Mobile.Core.Models
{
    public class BodyDefaultValueComparisonService
        : BackOfficeComparisonService<BodyDefaultValue>
    {
        /// <summary>
        /// Both arguments are saved on the base first; a null on either side yields false.
        /// </summary>
        public override bool IsEqual(BodyDefaultValue currentInstance, BodyDefaultValue backOfficeInstance)
        {
            CurrentInstance = currentInstance;
            BackOfficeInstance = backOfficeInstance;

            if (BackOfficeInstance != null && CurrentInstance != null)
            {
                // ValueType takes part in the comparison and is copied by the sync service, so
                // the target takes the back office ValueType.
                return StringHelper.StringAreBackOfficeEqual(CurrentInstance.ValueType, BackOfficeInstance.ValueType) &&
                       StringHelper.StringAreBackOfficeEqual(CurrentInstance.RefBody, BackOfficeInstance.RefBody) &&
                       StringHelper.StringAreBackOfficeEqual(CurrentInstance.RefValue, BackOfficeInstance.RefValue);
            }

            return false;
        }
    }

    public class BodyDefaultValueSyncService
        :SyncService<BodyDefaultValue>
    {
        /// <summary>
        /// With a null source nothing is written and false is returned; otherwise the target must
        /// exist. A null RefBody becomes empty, while RefValue and ValueType are copied as they
        /// are. For example, a source with RefBody null and RefValue "x" gives a target with
        /// RefBody "" and RefValue "x".
        /// </summary>
        public override bool SyncBaseProperties(BodyDefaultValue sourceInstance, BodyDefaultValue targetInstance)
        {
            SourceInstance = sourceInstance;
            TargetInstance = targetInstance;
            if (SourceInstance != null)
            {
                TargetInstance.RefBody = SourceInstance.RefBody ?? string.Empty;
                TargetInstance.RefValue = SourceInstance.RefValue;
                TargetInstance.ValueType = SourceInstance.ValueType;
                return true;
            }
            return false;
        }
    }
}
