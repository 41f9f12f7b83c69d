/*
 * Compares mobile tasks on Id, Code, Value, Order and State after storing both instances. Null on
 * either side returns false. JobTaskComparisonService can use a comparer like this to check each
 * task position in turn, so any difference in order number or state marks the whole job as
 * changed.
 */
using System.Runtime.CompilerServices;
using DMA.Common.Models;
using CyveRo.Mobile.Core.Helpers;

namespace CyveRo.Mobile.Core.Sal
{
    public class TaskComparisonService : BackOfficeComparisonService<TaskMobileAbstract>
    {
        public override bool IsEqual(TaskMobileAbstract currentInstance, TaskMobileAbstract backOfficeInstance)
        {
            CurrentInstance = currentInstance;
            BackOfficeInstance = backOfficeInstance;
            return BackOfficeInstance != null && CurrentInstance != null
                                              && CurrentInstance.Id.StringAreBackOfficeEqual(BackOfficeInstance.Id)
                                              && CurrentInstance.Code.StringAreBackOfficeEqual(BackOfficeInstance.Code)
                                              && CurrentInstance.Value.StringAreBackOfficeEqual(BackOfficeInstance.Value)
                                              && CurrentInstance.Order == BackOfficeInstance.Order
                                              && CurrentInstance.State == BackOfficeInstance.State;
        }
    }
}
