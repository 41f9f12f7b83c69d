/*
 * Decides whether a job task's task held on the device matches its back-office copy, field by
 * field. Both instances are first stored in CurrentInstance and BackOfficeInstance. The result is
 * a single short-circuit chain, so the first unequal field ends the check.
 */
using CyveRo.Mobile.Core.Helpers;
using DMA.Common.Models;

namespace CyveRo.Mobile.Core.Sal.BackOfficeComparison
{
    public class JobTaskTaskComparisonService : BackOfficeComparisonService<WorkOrderJobTask>
    {
        /// <summary>
        /// Compares every field of a job task's task, the same ones the work-order dirty check
        /// compares. A null on either side is never equal.
        /// </summary>
        public override bool IsEqual(WorkOrderJobTask currentInstance, WorkOrderJobTask backOfficeInstance)
        {
            CurrentInstance = currentInstance;
            BackOfficeInstance = backOfficeInstance;
            // The null tests come first, so the chain never dereferences a missing side. Texts go
            // through StringAreBackOfficeEqual: a Comment of null against "" is equal, but a Title
            // of "A" against "a" is not. TaskType is compared by its ToString text, and the
            // remaining values with ==.
            return BackOfficeInstance != null && CurrentInstance != null
                                              && CurrentInstance.Title.StringAreBackOfficeEqual(BackOfficeInstance.Title)
                                              && CurrentInstance.Description.StringAreBackOfficeEqual(BackOfficeInstance.Description)
                                              && CurrentInstance.TaskType.ToString().StringAreBackOfficeEqual(BackOfficeInstance.TaskType.ToString())
                                              && CurrentInstance.Id.StringAreBackOfficeEqual(BackOfficeInstance.Id)
                                              && CurrentInstance.Comment.StringAreBackOfficeEqual(BackOfficeInstance.Comment)
                                              && CurrentInstance.JobId.StringAreBackOfficeEqual(BackOfficeInstance.JobId)
                                              && CurrentInstance.DisplayablePosition.StringAreBackOfficeEqual(BackOfficeInstance.DisplayablePosition)
                                              && CurrentInstance.MeterId.StringAreBackOfficeEqual(BackOfficeInstance.MeterId)
                                              && CurrentInstance.MeasureId.StringAreBackOfficeEqual(BackOfficeInstance.MeasureId)
                                              && CurrentInstance.Position == BackOfficeInstance.Position
                                              && CurrentInstance.Duration == BackOfficeInstance.Duration
                                              && CurrentInstance.NotFeasible == BackOfficeInstance.NotFeasible
                                              && CurrentInstance.MeasureValue == BackOfficeInstance.MeasureValue
                                              && CurrentInstance.MeterValue == BackOfficeInstance.MeterValue
                                              && CurrentInstance.ReadingDateTime == BackOfficeInstance.ReadingDateTime
                                              && CurrentInstance.ChoiceValue == BackOfficeInstance.ChoiceValue;
        }
    }
}
