using System.Linq;
using CyveRo.Mobile.Core.Models;
using DMA.Common.Models;

namespace CyveRo.Mobile.Core.Sal
{
    /// <summary>
    /// Copies a job (a group of tasks) from the back office onto the local copy: the fields the
    /// job comparison looks at, code, description, id and the task list.
    /// </summary>
    public class JobTaskSyncService<TJobTask> : SyncService<TJobTask> where TJobTask : WorkOrderJob
    {
        /// <summary>
        /// Returns false and copies nothing when the source is null; the target must then not be
        /// null. The target takes the source's task list instance.
        /// </summary>
        public override bool SyncBaseProperties(TJobTask sourceInstance, TJobTask targetInstance)
        {
            SourceInstance = sourceInstance;
            TargetInstance = targetInstance;
            if (SourceInstance == null)
            {
                return false;
            }

            TargetInstance.Code = SourceInstance.Code;
            TargetInstance.Description = SourceInstance.Description;
            TargetInstance.Id = SourceInstance.Id;
            TargetInstance.JobTasks = SourceInstance.JobTasks;
            // A report's job takes the order job's task lines once, when it is made; from then on
            // they hold the technician's answers.
            if (TargetInstance is WRJobTask reportJob && reportJob.Tasks == null && SourceInstance.JobTasks != null)
                reportJob.Tasks = SourceInstance.JobTasks.Select(t => new WRJobTaskTask
                {
                    Id = t.Id,
                    JobId = SourceInstance.Id,
                    Title = t.Title,
                    Description = t.Description,
                    Position = t.Position,
                    DisplayablePosition = t.DisplayablePosition,
                    TaskType = t.TaskType,
                    ChoiceValue = t.ChoiceValue,
                    Comment = t.Comment,
                    Duration = t.Duration,
                    MeasureId = t.MeasureId,
                    MeasureValue = t.MeasureValue,
                    MeterId = t.MeterId,
                    MeterValue = t.MeterValue,
                    NotFeasible = t.NotFeasible,
                    ReadingDateTime = t.ReadingDateTime
                }).ToList();
            return true;
        }
    }
}
