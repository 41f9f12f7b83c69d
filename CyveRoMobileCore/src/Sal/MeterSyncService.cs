/*
 * Copies nine meter fields from a source meter to a target meter: asset and meter references, id,
 * label, value, total, direction, last update and threshold. A null source returns false and
 * writes nothing.
 */
using DMA.Common.Models;

namespace CyveRo.Mobile.Core.Sal
{
    public class MeterSyncService : SyncService<MeterMobileAbstract>
    {
        public override bool SyncBaseProperties(MeterMobileAbstract sourceInstance, MeterMobileAbstract targetInstance)
        {
            SourceInstance = sourceInstance;
            TargetInstance = targetInstance;

            if (SourceInstance != null)
            {
                // Values are copied as they are, nulls included, and the target must be non-null
                // here.
                TargetInstance.RefAsset = SourceInstance.RefAsset;
                TargetInstance.RefMeter = SourceInstance.RefMeter;
                TargetInstance.Id = SourceInstance.Id;
                TargetInstance.Label = SourceInstance.Label;
                TargetInstance.Value = SourceInstance.Value;
                TargetInstance.TotalValue = SourceInstance.TotalValue;
                TargetInstance.IsAscending = SourceInstance.IsAscending;
                TargetInstance.LastUpdate = SourceInstance.LastUpdate;
                TargetInstance.Threshold = SourceInstance.Threshold;

                return true;
            }
            return false;
        }
    }
}
