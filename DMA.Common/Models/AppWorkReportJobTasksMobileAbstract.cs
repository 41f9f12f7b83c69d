using System.Collections.Generic;
using SQLite;

namespace DMA.Common.Models
{
    /// <summary>
    /// Job of a work report, with the job-task lines the technician filled in.
    /// </summary>
    public abstract class AppWorkReportJobTasksMobileAbstract<TTask> : WorkOrderJob
    {
        /// <summary>
        /// Identifier of the work report the job belongs to.
        /// </summary>
        public string RefWR { get; set; }

        /// <summary>
        /// Job-task lines of the job; stored in their own table.
        /// </summary>
        [Ignore]
        public List<TTask> Tasks { get; set; }
    }
}
