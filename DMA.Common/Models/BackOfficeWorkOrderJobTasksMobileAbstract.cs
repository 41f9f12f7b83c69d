using System.Collections.Generic;
using SQLite;

namespace DMA.Common.Models
{
    /// <summary>
    /// Job of a work order from the back office, with its job-task lines and documents.
    /// </summary>
    public abstract class BackOfficeWorkOrderJobTasksMobileAbstract<TTask, TFile> : WorkOrderJob
    {
        /// <summary>
        /// Identifier of the work order the job belongs to.
        /// </summary>
        public string RefWO { get; set; }

        /// <summary>
        /// Job-task lines of the job; stored in their own table.
        /// </summary>
        [Ignore]
        public List<TTask> Tasks { get; set; }

        /// <summary>
        /// Documents of the job; stored in their own table.
        /// </summary>
        [Ignore]
        public List<TFile> Files { get; set; }
    }
}
