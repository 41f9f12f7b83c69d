/*
 * Carries what the task edit screen receives: the WOJobTaskTask and WorkOrderJobTask, whether
 * responses may be edited, and body and asset ids.
 */
using CyveRo.Mobile.Core.Models;
using CyveRo.Mobile.Core.DL;
using DMA.Common.Models;

namespace CyveRo.Mobile.Core.ViewModels.WorkOrders
{
    public class WorkOrderTaskEditViewModelParameter
    {
		public WOJobTaskTask WOJobTask { get; set; }
		public WorkOrderJobTask WorkOrderJobTask { get; set; }
		public bool IsResponseEnabled { get; set; }
        public string BodyId { get; set; }
        public string AssetId { get; set; }
    }
}
