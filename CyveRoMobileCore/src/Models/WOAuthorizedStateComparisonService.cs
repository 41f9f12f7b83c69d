/*
 * Decides whether a local authorized state matches its back-office copy by RefState alone; RefWO
 * is not compared.
 */
using DMA.Common.Interfaces;
using DMA.Common.ModelsAbstractClass;
using DMA.Common.UtilsAbstractClass;
using CyveRo.Mobile.Core.Helpers;
using CyveRo.Mobile.Core.Sal;

namespace CyveRo.Mobile.Core.Models
{
    public class WOAuthorizedStateComparisonService : BackOfficeComparisonService<WOAuthorizedState>
    {
        /// <summary>
        /// Stores both instances before checking, and returns false whenever either one is null,
        /// including when both are.
        /// </summary>
        public override bool IsEqual(WOAuthorizedState currentInstance, WOAuthorizedState backOfficeInstance)
        {
            CurrentInstance = currentInstance;
            BackOfficeInstance = backOfficeInstance;
            if (BackOfficeInstance != null && CurrentInstance != null)
            {
                return StringHelper.StringAreBackOfficeEqual(CurrentInstance.RefState, BackOfficeInstance.RefState);
            }
            return false;
        }
    }
}
