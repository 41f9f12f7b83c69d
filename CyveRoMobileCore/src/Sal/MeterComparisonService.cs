/*
 * Decides whether a local meter reading matches the back-office one. Both must be non-null and
 * agree on the asset and meter references, Id and Label. They must also agree on Value,
 * TotalValue, IsAscending, LastUpdate and Threshold.
 */
using System.Runtime.CompilerServices;
using DMA.Common.Models;
using CyveRo.Mobile.Core.Helpers;

namespace CyveRo.Mobile.Core.Sal
{
    public class MeterComparisonService : BackOfficeComparisonService<MeterMobileAbstract>
    {
        public override bool IsEqual(MeterMobileAbstract currentInstance, MeterMobileAbstract backOfficeInstance)
        {
            CurrentInstance = currentInstance;
            BackOfficeInstance = backOfficeInstance;
            // The string fields go through StringAreBackOfficeEqual, and the others use == or
            // Equals. A single differing reading value or update time is therefore enough to
            // report the meter as changed.
            return BackOfficeInstance != null && CurrentInstance != null
                                              && CurrentInstance.RefAsset.StringAreBackOfficeEqual(BackOfficeInstance.RefAsset)
                                              && CurrentInstance.RefMeter.StringAreBackOfficeEqual(BackOfficeInstance.RefMeter)
                                              && CurrentInstance.Id.StringAreBackOfficeEqual(BackOfficeInstance.Id)
                                              && CurrentInstance.Label.StringAreBackOfficeEqual(BackOfficeInstance.Label)
                                              && CurrentInstance.Value == BackOfficeInstance.Value
                                              && CurrentInstance.TotalValue == BackOfficeInstance.TotalValue
                                              && CurrentInstance.IsAscending == BackOfficeInstance.IsAscending
                                              && CurrentInstance.LastUpdate.Equals(BackOfficeInstance.LastUpdate)
                                              && CurrentInstance.Threshold == BackOfficeInstance.Threshold;
        }
    }
}
