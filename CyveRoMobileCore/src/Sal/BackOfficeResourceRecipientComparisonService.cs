/*
 * Compares work-request recipients by passing both to RecipientComparisonService. That base stores
 * them and matches only RefRecipient, and this class adds no checks of its own.
 */
using System.Runtime.CompilerServices;
using DMA.Common.Models;
using CyveRo.Mobile.Core.Helpers;
using CyveRo.Mobile.Core.Models;

namespace CyveRo.Mobile.Core.Sal
{
    public class BackOfficeResourceRecipientComparisonService : RecipientComparisonService<WRNewWorkRequestRecipient>
    {
        public override bool IsEqual(WRNewWorkRequestRecipient currentInstance, WRNewWorkRequestRecipient backOfficeInstance)
        {
            return base.IsEqual(currentInstance,backOfficeInstance);
        }
    }
}
