using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DMA.Common.Models;
using CyveRo.Mobile.Core.Interfaces;
using CyveRo.Mobile.Core.Models;

namespace CyveRo.Mobile.Core.Sal
{
    /// <summary>
    /// The answers a task of each type offers, in their back-office order.
    /// </summary>
    public class TaskResponseService : TemplateService<TaskResponse>, ITaskResponseService
    {
        public TaskResponseService(IDBService db, IBackOfficeComFactory boComFact, ISyncService<TaskResponse> syncService, IBackOfficeComparisonService<TaskResponse> backOfficeComparisonService)
            : base(db, boComFact, syncService, backOfficeComparisonService)
        {
        }

        public async Task<IList<TaskResponse>> GetResponseForTaskType(JobTaskType type)
        {
            return (await GetItemsAsync()).Where(x => x.TaskType == type).OrderBy(x => x.Order).ToList();
        }

        /// <summary>
        /// Only the task types that have answers are keys.
        /// </summary>
        public async Task<IDictionary<JobTaskType, List<TaskResponse>>> GetResponseByTaskType()
        {
            return (await GetItemsAsync())
                .GroupBy(x => x.TaskType)
                .ToDictionary(x => x.Key, x => x.OrderBy(y => y.Order).ToList());
        }
    }
}
