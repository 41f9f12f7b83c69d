/*
 * Plain settable data carrier for opening a work request view. ViewIsEnabled may be null, and
 * WorkOrderTypeOf starts empty rather than null.
 */
namespace CyveRo.Mobile.Core.ViewModels.WorkRequests
{
    public class WorkRequestViewModelParameters
    {
        public string AssetId { get; set; }

        public string BodieId { get; set; }

        public bool? ViewIsEnabled { get; set; }

        public string Parameter { get; set; }

        public string WorkOrderTypeOf { get; set; } = string.Empty;
    }
}
