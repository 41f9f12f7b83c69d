/*
 * Decides whether a local inventory part still matches its back-office copy. Both must be non-null
 * and agree on Id, RefPart, LocationName, RefBackOfficeInventory and ReadingQuantity. It fits the
 * per-part comparer that InventoryComparisonService takes in its constructor.
 */
using System.Runtime.CompilerServices;
using DMA.Common.Models;
using DMA.Common.Models.Inventory;
using CyveRo.Mobile.Core.Helpers;
using CyveRo.Mobile.Core.Models;

namespace CyveRo.Mobile.Core.Sal
{
    public class BackOfficeInventoryPartComparisonService : BackOfficeComparisonService<BackOfficeInventoryPart>
    {
        public override bool IsEqual(BackOfficeInventoryPart currentInstance, BackOfficeInventoryPart backOfficeInstance)
        {
            // Both arguments are stored on the base before comparing so they can be read
            // afterwards. The string fields go through StringAreBackOfficeEqual, while
            // ReadingQuantity must match exactly.
            CurrentInstance = currentInstance;
            BackOfficeInstance = backOfficeInstance;
            return BackOfficeInstance != null && CurrentInstance != null
                                              && CurrentInstance.Id.StringAreBackOfficeEqual(BackOfficeInstance.Id)
                                              && CurrentInstance.RefPart.StringAreBackOfficeEqual(BackOfficeInstance.RefPart)
                                              && CurrentInstance.LocationName.StringAreBackOfficeEqual(BackOfficeInstance.LocationName)
                                              && CurrentInstance.RefBackOfficeInventory
                                                  .StringAreBackOfficeEqual(BackOfficeInstance.RefBackOfficeInventory)
                                              && CurrentInstance.ReadingQuantity == BackOfficeInstance.ReadingQuantity;
        }
    }
}
