using System;
using System.Collections.Generic;
using SQLite;

namespace DMA.Common.ModelsAbstractClass
{
    /// <summary>
    /// Work request, made on the device or downloaded from the back office.
    /// </summary>
    public abstract class AppWorkRequestMobileAbstract<TRecipient>
    {
        /// <summary>
        /// Identifier of the request; primary key of its table.
        /// </summary>
        [PrimaryKey]
        public string Id { get; set; }

        /// <summary>
        /// Back-office code of the request.
        /// </summary>
        public string Code { get; set; }

        /// <summary>
        /// Title of the request.
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// Description of the request.
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Where the problem is.
        /// </summary>
        public string Localisation { get; set; }

        /// <summary>
        /// Body the request belongs to.
        /// </summary>
        public string RefBody { get; set; }

        /// <summary>
        /// Type of the request.
        /// </summary>
        public string RefWReqType { get; set; }

        /// <summary>
        /// Work type asked.
        /// </summary>
        public string RefType { get; set; }

        /// <summary>
        /// Priority of the request.
        /// </summary>
        public string RefPriority { get; set; }

        /// <summary>
        /// Requester.
        /// </summary>
        public string RefRequester { get; set; }

        /// <summary>
        /// Main recipient.
        /// </summary>
        public string RefRecipient { get; set; }

        /// <summary>
        /// Technology concerned.
        /// </summary>
        public string RefTechnology { get; set; }

        /// <summary>
        /// Asset concerned.
        /// </summary>
        public string AssetId { get; set; }

        /// <summary>
        /// Code of the asset concerned.
        /// </summary>
        public string AssetCode { get; set; }

        /// <summary>
        /// Operating status of the asset.
        /// </summary>
        public string RefAssetOperatingStatus { get; set; }

        /// <summary>
        /// Component concerned.
        /// </summary>
        public string ComponentId { get; set; }

        /// <summary>
        /// Code of the component concerned.
        /// </summary>
        public string RefComponent { get; set; }

        /// <summary>
        /// Operating status of the component.
        /// </summary>
        public string RefComponentOperatingStatus { get; set; }

        /// <summary>
        /// Cost centre concerned.
        /// </summary>
        public string CostCenterId { get; set; }

        /// <summary>
        /// Code of the cost centre concerned.
        /// </summary>
        public string RefCostCenter { get; set; }

        /// <summary>
        /// Cost centre of the asset, proposed by default.
        /// </summary>
        public string DefaultCostCenter { get; set; }

        /// <summary>
        /// Code of the work order made from the request, if any.
        /// </summary>
        public string WorkOrderCode { get; set; }

        /// <summary>
        /// True once the request was sent to the back office.
        /// </summary>
        public bool IsSended { get; set; }

        /// <summary>
        /// When the incident began.
        /// </summary>
        public DateTimeOffset IncidentStartDate { get; set; }

        /// <summary>
        /// When the request was created.
        /// </summary>
        public virtual DateTimeOffset CreationDate { get; set; }

        /// <summary>
        /// When the work is wanted to begin.
        /// </summary>
        public virtual DateTimeOffset DueStartDate { get; set; }

        /// <summary>
        /// Recipients of the request; stored in their own table.
        /// </summary>
        [Ignore]
        public List<TRecipient> Recipients { get; set; }
    }
}
