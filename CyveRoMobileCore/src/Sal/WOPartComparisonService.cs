/*
 * Adds due and real quantities to the resource-part comparison. Reading CurrentInstance after
 * base.IsEqual relies on the base having stored both parts and returning false on null.
 */
using System.Runtime.CompilerServices;
using DMA.Common.Models;
using CyveRo.Mobile.Core.Helpers;
using CyveRo.Mobile.Core.Models;

namespace CyveRo.Mobile.Core.Sal
{
    public class WOPartComparisonService : PartComparisonService<WOPart>
    {
        public override bool IsEqual(WOPart currentInstance, WOPart backOfficeInstance)
        {
            return base.IsEqual(currentInstance, backOfficeInstance)
                   && CurrentInstance.DueQuantity == BackOfficeInstance.DueQuantity
                   && CurrentInstance.RealQuantity == BackOfficeInstance.RealQuantity;
        }
    }
}
