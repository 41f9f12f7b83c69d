/*
 * Compares resource parts on Id, PartId, StoreId, UnitId, Code and Achieved. When either side is a
 * WRPart, it then also requires a zero DifferenceQuantity. The stored instances let subclasses
 * such as WOPartComparisonService add quantity checks.
 */
using System.Runtime.CompilerServices;
using DMA.Common.Models;
using CyveRo.Mobile.Core.Helpers;
using CyveRo.Mobile.Core.Models;

namespace CyveRo.Mobile.Core.Sal
{
    public class PartComparisonService<TPart>: BackOfficeComparisonService<TPart> where TPart : ResourcePart
    {
        public override bool IsEqual(TPart currentInstance, TPart backOfficeInstance)
        {
            CurrentInstance = currentInstance;
            BackOfficeInstance = backOfficeInstance;
            if (BackOfficeInstance != null && CurrentInstance != null)
            {
                var result = CurrentInstance.Id.StringAreBackOfficeEqual(BackOfficeInstance.Id) &&
                             CurrentInstance.PartId.StringAreBackOfficeEqual(BackOfficeInstance.PartId) &&
                             CurrentInstance.StoreId.StringAreBackOfficeEqual(BackOfficeInstance.StoreId) &&
                             CurrentInstance.UnitId.StringAreBackOfficeEqual(BackOfficeInstance.UnitId) &&
                             CurrentInstance.Code.StringAreBackOfficeEqual(BackOfficeInstance.Code) &&
                             CurrentInstance.Achieved == BackOfficeInstance.Achieved;
                if(!result)
                    return false;
                // The back-office side is tested first. If it is a WRPart, its DifferenceQuantity
                // alone decides the result and the current side's is not checked. For example, a
                // back-office DifferenceQuantity of 2 returns false even when all other fields
                // match.
                if(BackOfficeInstance is WRPart backOfficeInstanceWr)
                    return backOfficeInstanceWr.DifferenceQuantity == 0;
                if(CurrentInstance is WRPart currentInstanceWr)
                    return currentInstanceWr.DifferenceQuantity == 0;
                return true;
            }
            return false;
        }
    }
}
