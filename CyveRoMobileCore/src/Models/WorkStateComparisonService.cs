/*
 * Decides whether a local work state matches its back-office copy by Id and Value.
 */
using DMA.Common.Interfaces;
using DMA.Common.ModelsAbstractClass;
using DMA.Common.UtilsAbstractClass;
using CyveRo.Mobile.Core.Helpers;
using CyveRo.Mobile.Core.Sal;

namespace CyveRo.Mobile.Core.Models
{
    public class WorkStateComparisonService : BackOfficeComparisonService<WorkState>
    {
        /// <summary>
        /// Stores both instances and returns false if either is null; otherwise both fields must
        /// match under StringAreBackOfficeEqual.
        /// </summary>
        public override bool IsEqual(WorkState currentInstance, WorkState backOfficeInstance)
        {
            CurrentInstance = currentInstance;
            BackOfficeInstance = backOfficeInstance;
            if (BackOfficeInstance != null && CurrentInstance != null)
            {
                return StringHelper.StringAreBackOfficeEqual(CurrentInstance.Id, BackOfficeInstance.Id)
                    && StringHelper.StringAreBackOfficeEqual(CurrentInstance.Value, BackOfficeInstance.Value);
            }
            return false;
        }
    }
}
