/*
 * Checks whether a local work priority still matches its back-office copy across all five synced
 * fields.
 */
using DMA.Common.Interfaces;
using DMA.Common.ModelsAbstractClass;
using DMA.Common.UtilsAbstractClass;
using CyveRo.Mobile.Core.Helpers;
using CyveRo.Mobile.Core.Sal;

namespace CyveRo.Mobile.Core.Models
{
    public class WorkPriorityComparisonService : BackOfficeComparisonService<WorkPriority>
    {
        /// <summary>
        /// Stores both instances and returns false if either is null. Otherwise Id and Value must
        /// match under StringAreBackOfficeEqual, and Archived, Priority and PriorityColor must be
        /// exactly equal; a single difference gives false.
        /// </summary>
        public override bool IsEqual(WorkPriority currentInstance, WorkPriority backOfficeInstance)
        {
            CurrentInstance = currentInstance;
            BackOfficeInstance = backOfficeInstance;
            if (BackOfficeInstance != null && CurrentInstance != null)
            {
                return StringHelper.StringAreBackOfficeEqual(CurrentInstance.Id, BackOfficeInstance.Id)
                    && StringHelper.StringAreBackOfficeEqual(CurrentInstance.Value, BackOfficeInstance.Value)
                    && CurrentInstance.Archived == BackOfficeInstance.Archived
                    && CurrentInstance.Priority == BackOfficeInstance.Priority
                    && CurrentInstance.PriorityColor == BackOfficeInstance.PriorityColor;
            }
            return false;
        }
    }
}
