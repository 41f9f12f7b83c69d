/*
 * Decides whether a local authorized work-order state matches its back-office copy, judging only
 * the RefState strings through the shared back-office string comparison.
 */
using DMA.Common;
using CyveRo.Mobile.Core.Models;
using DMA.Common.ModelsAbstractClass;
using CyveRo.Mobile.Core.Helpers;

namespace CyveRo.Mobile.Core.Sal
{
    public class WorkOrderAuthorizedStateComparisonService : BackOfficeComparisonService<WOAuthorizedState>
    {
       
        public override bool IsEqual(WOAuthorizedState currentInstance, WOAuthorizedState backOfficeInstance)
        {
            CurrentInstance = currentInstance;
            BackOfficeInstance = backOfficeInstance;
            // Instances are stored before this check; a null on either side, even both, yields
            // false.
            if (BackOfficeInstance != null && CurrentInstance != null)
            {
                return StringHelper.StringAreBackOfficeEqual(CurrentInstance.RefState, BackOfficeInstance.RefState);
            }
            return false;
        }
    }
}
