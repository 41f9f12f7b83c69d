/*
 * Holds the report response returned by a work-request sync.
 */
using DMA.Common.Format;

namespace CyveRo.Mobile.Core.Sal.WS
{
    public class WorkRequestReportSyncResult
    {
        private WorkRequestReportResponseResult _Response;
        public WorkRequestReportResponseResult Response { get { return _Response; } set { _Response = value; } }
    }
}
