/*
 * Compares work-order jobs on Code, Description and Id, and then compares their task lists. The
 * task lists are compared position by position through an injected task comparer. The check
 * registered in Checks reads the instances stored on the base class. The back-office task list
 * comes from WRJobTask.Tasks when the back-office job is a WRJobTask, and from JobTasks otherwise.
 */
using System;
using System.Collections.Generic;
using CyveRo.Mobile.Core.Helpers;
using CyveRo.Mobile.Core.Models;
using DMA.Common.Models;

namespace CyveRo.Mobile.Core.Sal
{
    public class JobTaskComparisonService<TJobTask> : BackOfficeComparisonService<TJobTask> where TJobTask : WorkOrderJob
    {
        private readonly IBackOfficeComparisonService<WorkOrderJobTask> jobTaskTaskComparisonService;

        public JobTaskComparisonService(IBackOfficeComparisonService<WorkOrderJobTask> jobTaskTaskComparisonService)
        {
            // Creates the Checks dictionary with JobTaskBase as its first entry. Subclasses add
            // more entries after this constructor runs.
            Checks = new Dictionary<BackOfficeComparisonType, Func<bool>>
            {
                { BackOfficeComparisonType.JobTaskBase, BaseIsEqual },
            };
            this.jobTaskTaskComparisonService = jobTaskTaskComparisonService;
        }

        private bool BaseIsEqual()
        {
            return BackOfficeInstance != null && CurrentInstance != null
                                              && CurrentInstance.Code.StringAreBackOfficeEqual(BackOfficeInstance.Code)
                                              && CurrentInstance.Description.StringAreBackOfficeEqual(BackOfficeInstance.Description)
                                              && CurrentInstance.Id.StringAreBackOfficeEqual(BackOfficeInstance.Id)
                                              && CompareJobTasks(CurrentInstance, BackOfficeInstance);
        }
        /// <summary>
        /// Tasks are matched by index, so the same tasks in a different order do not match. Unlike
        /// the file and part lists elsewhere, an empty list is not treated as null. For example, an
        /// empty current list against a null back-office list returns false.
        /// </summary>
        private bool CompareJobTasks(WorkOrderJob jobCurrent, WorkOrderJob jobBackOffice)
        {
            var woJobTask = jobCurrent as WOJobTask;
            // A WRJobTask back office supplies its own Tasks list. Any other job type falls
            // through to its JobTasks.
            if (jobBackOffice is WRJobTask task)
            {
                if (woJobTask.Tasks != null && task.Tasks != null && woJobTask.Tasks.Count == task.Tasks.Count)
                {
                    for (int i = 0; i < woJobTask.Tasks.Count; i++)
                    {
                        if (!jobTaskTaskComparisonService.IsEqual(woJobTask.Tasks[i], task.Tasks[i]))
                            return false;
                    }
                    return true;
                }
                else if (woJobTask.Tasks == null && task.Tasks == null)
                    return true;
                return false;
            }
            else
            {
                if (woJobTask.Tasks != null && jobBackOffice.JobTasks != null && woJobTask.Tasks.Count == jobBackOffice.JobTasks.Count)
                {
                    for (int i = 0; i < woJobTask.Tasks.Count; i++)
                    {
                        if (!jobTaskTaskComparisonService.IsEqual(woJobTask.Tasks[i], jobBackOffice.JobTasks[i]))
                            return false;
                    }
                    return true;
                }
                else if (woJobTask.Tasks == null && jobBackOffice.JobTasks == null)
                    return true;
                return false;
            }
        }
    }
}
