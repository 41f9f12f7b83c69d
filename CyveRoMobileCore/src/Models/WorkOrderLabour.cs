using DMA.Common.Interfaces;
using DMA.Common.Models;

namespace CyveRo.Mobile.Core.Models
{
    /// <summary>
    /// Implements the <see cref="BackOfficeWorkOrderLabourMobile"/> class.
    /// </summary>
    public class WorkOrderLabour : BackOfficeWorkOrderLabourMobile, IBusinessEntity
    {
        /// <summary>
        /// Owning work order id; empty rather than null until the line is attached.
        /// </summary>
        private string _WorkOrderId;

        /// <summary>
        /// Instanciates a new instance of the <see cref="WorkOrderLabour"/> class.
        /// </summary>
        public WorkOrderLabour()
        {
            // Both times start at zero rather than the type default, so a new line carries no
            // intervention time.
            DueInterventionTime = decimal.Zero;
            RealInterventionTime = decimal.Zero;
            WorkOrderId = string.Empty;
        }

        public string WorkOrderId { get => _WorkOrderId; set => _WorkOrderId = value; }
        /// <summary>
        /// Exposes the inherited Id through IBusinessEntity; no id is generated here, unlike the
        /// new-labour classes.
        /// </summary>
        string IBusinessEntity.Id { get => Id; set => Id = value; }
    }
}
