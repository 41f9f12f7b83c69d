using System;
using DMA.Common.Enums;
using CyveRo.Mobile.Core.Helpers;

namespace CyveRo.Mobile.Core.Models
{
    /// <summary>
    /// Part movement entered on the device (receipt, output, transfer, inventory...) and sent as
    /// is to the back office; it is edited in memory and never stored.
    /// </summary>
    [TypeToUrl("WSAppMovement")]
    public class AppMovement
    {
        public string Id { get; set; }

        public AppMovementType MovementType { get; set; }

        public string PartId { get; set; }

        public string StoreId { get; set; }

        public string StorageLocationId { get; set; }

        /// <summary>
        /// Body under which the movement is booked, chosen from the part and the store.
        /// </summary>
        public string BodyId { get; set; }

        public decimal Quantity { get; set; }

        public decimal Price { get; set; }

        public string Comment { get; set; }

        public DateTimeOffset CreationDateTime { get; set; }

        /// <summary>
        /// Whether the back office recomputes the weighted average cost after an output.
        /// </summary>
        public bool RecalculateVac { get; set; }

        public string AssetId { get; set; }

        public string RefAsset { get; set; }

        public string ComponentId { get; set; }

        public string RefComponent { get; set; }

        public string CostCenterId { get; set; }

        public string RefCostCenter { get; set; }

        public string RefWorkOrder { get; set; }

        public string RefWorkType { get; set; }

        public bool SyncWanted { get; set; }

        public bool IsSended { get; set; }

        public bool HasSyncError { get; set; }
    }
}
