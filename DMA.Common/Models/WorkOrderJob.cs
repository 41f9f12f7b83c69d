using System.Collections.Generic;
using SQLite;

namespace DMA.Common.Models
{
    /// <summary>
    /// Job (set of tasks) of a work order or work report.
    /// </summary>
    public class WorkOrderJob
    {
        /// <summary>
        /// Identifier of the job.
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// Code of the job.
        /// </summary>
        public string Code { get; set; }

        /// <summary>
        /// Description of the job.
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Tasks of the job.
        /// </summary>
        [Ignore]
        public List<WorkOrderJobTask> JobTasks { get; set; }
    }
}
