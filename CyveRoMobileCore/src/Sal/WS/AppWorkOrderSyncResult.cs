/*
 * Holds a work-order sync outcome: the server response, null until set, and an initially empty
 * list of sent files.
 */
using System.Collections.Generic;
using DMA.Common.Format;
using CyveRo.Mobile.Core.Models;

namespace CyveRo.Mobile.Core.Sal.WS
{
    public class AppWorkOrderSyncResult
    {
        public AppWorkOrderResponseResult Response { get; set; } = null;
        public IList<AppWOFile> SendedFiles { get; set; } = new List<AppWOFile>();
    }
}
