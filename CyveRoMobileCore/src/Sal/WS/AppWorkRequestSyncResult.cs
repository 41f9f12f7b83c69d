/*
 * Holds a work-request sync outcome: the server response, null until set, and an initially empty
 * list of sent files.
 */
using System.Collections.Generic;
using DMA.Common.Format;
using CyveRo.Mobile.Core.Models;

namespace CyveRo.Mobile.Core.Sal.WS
{
    public class AppWorkRequestSyncResult
    {
        public AppWorkRequestResponseResult Response { get; set; } = null;
        public IList<WReqFile> SendedFiles { get; set; } = new List<WReqFile>();
    }
}
