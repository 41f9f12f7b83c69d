/*
 * Template service for TaskResponse items that also returns the responses for one JobTaskType, or
 * for all types grouped in a dictionary.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using DMA.Common.Models;
using CyveRo.Mobile.Core.Models;

namespace CyveRo.Mobile.Core.Interfaces
{
    public interface ITaskResponseService : ITemplateService<TaskResponse>
    {
        Task<IList<TaskResponse>> GetResponseForTaskType(JobTaskType type);
        Task<IDictionary<JobTaskType, List<TaskResponse>>> GetResponseByTaskType();
    }
}
