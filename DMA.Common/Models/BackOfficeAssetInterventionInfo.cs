using System;

namespace DMA.Common.Models
{
    /// <summary>
    /// Last and next work orders of an asset, as reported by the back office.
    /// </summary>
    public class BackOfficeAssetInterventionInfo
    {
        /// <summary>
        /// Identifier of the current state of the asset.
        /// </summary>
        public string AssetStateId { get; set; }

        /// <summary>
        /// Code of the last work order.
        /// </summary>
        public string LastWorkOrderCode { get; set; }

        /// <summary>
        /// Title of the last work order.
        /// </summary>
        public string LastWorkOrderName { get; set; }

        /// <summary>
        /// End date of the last work order; null when unknown.
        /// </summary>
        public virtual DateTimeOffset? LastWorkOrderEndDate { get; set; }

        /// <summary>
        /// Identifier of the technician of the last work order.
        /// </summary>
        public string LastWorkOrderTechnicianId { get; set; }

        /// <summary>
        /// Identifier of the work state of the last work order.
        /// </summary>
        public string LastWorkOrderWorkStateId { get; set; }

        /// <summary>
        /// Identifier of the work type of the last work order.
        /// </summary>
        public string LastWorkOrderWorkTypeId { get; set; }

        /// <summary>
        /// Code of the next work order.
        /// </summary>
        public string NextWorkOrderCode { get; set; }

        /// <summary>
        /// Title of the next work order.
        /// </summary>
        public string NextWorkOrderName { get; set; }

        /// <summary>
        /// Due date of the next work order; null when unknown.
        /// </summary>
        public virtual DateTimeOffset? NextWorkOrderDate { get; set; }

        /// <summary>
        /// Identifier of the work state of the next work order.
        /// </summary>
        public string NextWorkOrderWorkStateId { get; set; }

        /// <summary>
        /// Identifier of the work type of the next work order.
        /// </summary>
        public string NextWorkOrderWorkTypeId { get; set; }
    }
}
