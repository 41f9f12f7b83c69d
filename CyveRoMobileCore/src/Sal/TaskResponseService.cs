using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DMA.Common.Models;
using CyveRo.Mobile.Core.Interfaces;
using CyveRo.Mobile.Core.Models;

namespace CyveRo.Mobile.Core.Sal
{
    /// <summary>
    /// The answers a task of each type offers: first "--" (no answer, value 0), then the back office's answers in
    /// their order, so that an answer's position is its value.
    /// </summary>
    public class TaskResponseService : TemplateService<TaskResponse>, ITaskResponseService
    {
        public TaskResponseService(IDBService db, IBackOfficeComFactory boComFact, ISyncService<TaskResponse> syncService, IBackOfficeComparisonService<TaskResponse> backOfficeComparisonService)
            : base(db, boComFact, syncService, backOfficeComparisonService)
        {
        }

        public async Task<IList<TaskResponse>> GetResponseForTaskType(JobTaskType type)
        {
            return (await GetResponseByTaskType()).TryGetValue(type, out var responses) ? responses : new List<TaskResponse> { NoAnswer(type) };
        }

        /// <summary>
        /// Only the task types that have answers are keys.
        /// </summary>
        public async Task<IDictionary<JobTaskType, List<TaskResponse>>> GetResponseByTaskType()
        {
            return (await GetItemsAsync())
                .GroupBy(x => x.TaskType)
                .ToDictionary(x => x.Key, x => new[] { NoAnswer(x.Key) }.Concat(x.OrderBy(y => y.Order)).ToList());
        }

        private static TaskResponse NoAnswer(JobTaskType type)
        {
            return new TaskResponse { Id = string.Empty, Label = "--", Order = 0, Value = 0, TaskType = type };
        }
    }
}
