using System.Collections.Generic;
using DMA.Common.ModelsAbstractClass;
using SQLite;

namespace DMA.Common.Models
{
    /// <summary>
    /// Work request from the back office, with its documents.
    /// </summary>
    public class BackOfficeWorkRequestMobile<TRecipient, TFile> : AppWorkRequestMobileAbstract<TRecipient>
    {
        /// <summary>
        /// Label of the state of the request.
        /// </summary>
        public string StateLabel { get; set; }

        /// <summary>
        /// Identifier of the work state of the work order made from the request.
        /// </summary>
        public string WorkOrderRefState { get; set; }

        /// <summary>
        /// Documents of the request; stored in their own table.
        /// </summary>
        [Ignore]
        public List<TFile> Files { get; set; }
    }
}
