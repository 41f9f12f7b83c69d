using System;
using SQLite;

namespace DMA.Common.Models
{
    /// <summary>
    /// Work order made from a work request, as listed with the request.
    /// </summary>
    public class BackOfficeWorkRequestWorkOrder
    {
        /// <summary>
        /// Identifier of the row; primary key of its table.
        /// </summary>
        [PrimaryKey]
        public string Id { get; set; }

        /// <summary>
        /// Identifier of the work request.
        /// </summary>
        public string WorkRequestId { get; set; }

        /// <summary>
        /// Identifier of the work order.
        /// </summary>
        public string WorkOrderId { get; set; }

        /// <summary>
        /// Code of the work order.
        /// </summary>
        public string WorkOrderCode { get; set; }

        /// <summary>
        /// Title of the work order.
        /// </summary>
        public string WorkOrderName { get; set; }

        /// <summary>
        /// Identifier of the work state of the work order.
        /// </summary>
        public string WorkOrderStateId { get; set; }

        /// <summary>
        /// Date the work order is due to start.
        /// </summary>
        public virtual DateTimeOffset WorkOrderDueStartDate { get; set; }
    }
}
