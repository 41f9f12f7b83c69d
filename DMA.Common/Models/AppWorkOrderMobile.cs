using System;
using System.Collections.Generic;
using SQLite;

namespace DMA.Common.Models
{
    /// <summary>
    /// Work order created on the device, with the parts and technicians entered for it.
    /// </summary>
    public abstract class AppWorkOrderMobile<TPart, TTechnician>
    {
        /// <summary>
        /// A work order is created on the device, so it gets its own identifier at once.
        /// </summary>
        protected AppWorkOrderMobile()
        {
            Id = Guid.NewGuid().ToString();
        }

        /// <summary>
        /// Identifier of the work order; primary key of its table.
        /// </summary>
        [PrimaryKey]
        public string Id { get; set; }

        /// <summary>
        /// Code of the work order.
        /// </summary>
        public string Code { get; set; }

        /// <summary>
        /// Title of the work order.
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// Comment entered with the work order.
        /// </summary>
        public string Comment { get; set; }

        /// <summary>
        /// Report text entered by the technician.
        /// </summary>
        public string Report { get; set; }

        /// <summary>
        /// Identifier of the body (organisational unit) the work order belongs to.
        /// </summary>
        public string RefBody { get; set; }

        /// <summary>
        /// Identifier of the issuer.
        /// </summary>
        public string RefIssuer { get; set; }

        /// <summary>
        /// Identifier of the work priority.
        /// </summary>
        public string RefPriority { get; set; }

        /// <summary>
        /// Identifier of the work state.
        /// </summary>
        public string RefState { get; set; }

        /// <summary>
        /// Identifier of the work technology.
        /// </summary>
        public string RefTechnology { get; set; }

        /// <summary>
        /// Identifier of the work type.
        /// </summary>
        public string RefType { get; set; }

        /// <summary>
        /// Identifier of the operating status of the asset.
        /// </summary>
        public string RefAssetOperatingStatus { get; set; }

        /// <summary>
        /// Identifier of the operating status of the component.
        /// </summary>
        public string RefComponentOperatingStatus { get; set; }

        /// <summary>
        /// Identifier of the asset worked on.
        /// </summary>
        public string AssetId { get; set; }

        /// <summary>
        /// Code of the asset worked on.
        /// </summary>
        public string AssetCode { get; set; }

        /// <summary>
        /// Identifier of the component worked on.
        /// </summary>
        public string ComponentId { get; set; }

        /// <summary>
        /// Code of the component worked on.
        /// </summary>
        public string ComponentCode { get; set; }

        /// <summary>
        /// Identifier of the cost center.
        /// </summary>
        public string CostCenterId { get; set; }

        /// <summary>
        /// Code of the cost center.
        /// </summary>
        public string CostCenterCode { get; set; }

        /// <summary>
        /// Cost center proposed by default for the body.
        /// </summary>
        public string DefaultCostCenter { get; set; }

        /// <summary>
        /// Identifier of the diagnosed cause.
        /// </summary>
        public string CauseId { get; set; }

        /// <summary>
        /// Identifier of the diagnosed effect.
        /// </summary>
        public string EffectId { get; set; }

        /// <summary>
        /// Identifier of the remedy applied.
        /// </summary>
        public string RemedyId { get; set; }

        /// <summary>
        /// Date the work order was created.
        /// </summary>
        public virtual DateTimeOffset CreationDate { get; set; }

        /// <summary>
        /// Date the work is due to start.
        /// </summary>
        public virtual DateTimeOffset DueStartDate { get; set; }

        /// <summary>
        /// Date the work began.
        /// </summary>
        public virtual DateTimeOffset BeginDate { get; set; }

        /// <summary>
        /// Date the downtime began.
        /// </summary>
        public virtual DateTimeOffset BeginDowntimeDate { get; set; }

        /// <summary>
        /// Date the work ended.
        /// </summary>
        public virtual DateTimeOffset EndDate { get; set; }

        /// <summary>
        /// Time spent on the work, in minutes.
        /// </summary>
        public abstract int SpentTime { get; }

        /// <summary>
        /// Downtime of the asset, in minutes.
        /// </summary>
        public abstract int DowntimeTime { get; }

        /// <summary>
        /// Parts used; stored in their own table.
        /// </summary>
        [Ignore]
        public List<TPart> Parts { get; set; }

        /// <summary>
        /// Technicians who worked; stored in their own table.
        /// </summary>
        [Ignore]
        public List<TTechnician> Technicians { get; set; }
    }
}
