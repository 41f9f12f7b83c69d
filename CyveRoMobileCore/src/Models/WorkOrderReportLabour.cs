using DMA.Common.Interfaces;
using DMA.Common.Models;

namespace CyveRo.Mobile.Core.Models
{
    /// <summary>
    /// Implements the <see cref="AppWorkOrderLabourMobile"/> class.
    /// </summary>
    public class WorkOrderReportLabour : AppWorkOrderLabourMobile, IBusinessEntity
    {
        /// <summary>
        /// Owning report id; empty rather than null until the line is attached.
        /// </summary>
        private string _WorkOrderReportId;

        /// <summary>
        /// Instanciates a new instance of the <see cref="WorkOrderReportLabour"/> class.
        /// </summary>
        public WorkOrderReportLabour()
        {
            // The time difference starts at zero. No Id is generated here.
            InterventionTimeDifferenceQuantity = decimal.Zero;
            WorkOrderReportId = string.Empty;
        }

        public string WorkOrderReportId { get => _WorkOrderReportId; set => _WorkOrderReportId = value; }
        /// <summary>
        /// Exposes the inherited Id through IBusinessEntity, read and write.
        /// </summary>
        string IBusinessEntity.Id { get => Id; set => Id = value; }
    }
}
