using System;
using System.Collections.Generic;
using SQLite;

namespace DMA.Common.Models
{
    /// <summary>
    /// Work order of the back office with its child lists; the type parameters are the app's own child models (the job's tasks and files are TJobTaskTask and TJobTaskFile).
    /// </summary>
    public class WorkOrderMobile<TPart, TTechnician, TAuthorizedState, TFile, TRelatedFile, TJobTask, TJobTaskTask, TJobTaskFile, TMeter, TSignature, TTask, TUserInLine>
    {
        /// <summary>
        /// Back-office identifier of the work order; primary key of the row.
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
        /// Comment of the work order.
        /// </summary>
        public string Comment { get; set; }

        /// <summary>
        /// Planned start date.
        /// </summary>
        public virtual DateTimeOffset DueStartDate { get; set; }

        /// <summary>
        /// Identifier of the work state.
        /// </summary>
        public string RefState { get; set; }

        /// <summary>
        /// Identifier of the work type.
        /// </summary>
        public string RefType { get; set; }

        /// <summary>
        /// Identifier of the priority.
        /// </summary>
        public string RefPriority { get; set; }

        /// <summary>
        /// Identifier of the technology.
        /// </summary>
        public string RefTechnology { get; set; }

        /// <summary>
        /// Identifier of the body the work order belongs to.
        /// </summary>
        public string RefBody { get; set; }

        /// <summary>
        /// Identifier of the node of the asset tree.
        /// </summary>
        public string RefNode { get; set; }

        /// <summary>
        /// Code of the asset.
        /// </summary>
        public string RefAsset { get; set; }

        /// <summary>
        /// Identifier of the operating status of the asset.
        /// </summary>
        public string RefAssetOperatingStatus { get; set; }

        /// <summary>
        /// Identifier of the asset.
        /// </summary>
        public string AssetId { get; set; }

        /// <summary>
        /// Code of the asset.
        /// </summary>
        public string AssetCode { get; set; }

        /// <summary>
        /// Place of the asset.
        /// </summary>
        public string AssetPlaceName { get; set; }

        /// <summary>
        /// Path of the asset in the asset tree.
        /// </summary>
        public string AssetTree { get; set; }

        /// <summary>
        /// Safety notes of the asset.
        /// </summary>
        public string AssetSafetyNotes { get; set; }

        /// <summary>
        /// Code of the component.
        /// </summary>
        public string RefComponent { get; set; }

        /// <summary>
        /// Identifier of the operating status of the component.
        /// </summary>
        public string RefComponentOperatingStatus { get; set; }

        /// <summary>
        /// Identifier of the component.
        /// </summary>
        public string ComponentId { get; set; }

        /// <summary>
        /// Code of the component.
        /// </summary>
        public string ComponentCode { get; set; }

        /// <summary>
        /// Name of the component.
        /// </summary>
        public string ComponentName { get; set; }

        /// <summary>
        /// Path of the component in the asset tree.
        /// </summary>
        public string ComponentTree { get; set; }

        /// <summary>
        /// Identifier of the cost centre.
        /// </summary>
        public string CostCenterId { get; set; }

        /// <summary>
        /// Code of the cost centre.
        /// </summary>
        public string CostCenterCode { get; set; }

        /// <summary>
        /// First name of the issuer.
        /// </summary>
        public string IssuerFirstName { get; set; }

        /// <summary>
        /// Last name of the issuer.
        /// </summary>
        public string IssuerLastName { get; set; }

        /// <summary>
        /// Name of the preventive maintenance the work order comes from.
        /// </summary>
        public string PreventiveMaintenanceName { get; set; }

        /// <summary>
        /// Name of the work request the work order comes from.
        /// </summary>
        public string WorkRequestName { get; set; }

        /// <summary>
        /// True when the work on the work order has been terminated.
        /// </summary>
        public bool HasBeenTerminated { get; set; }

        /// <summary>
        /// Parts planned for the work order.
        /// </summary>
        [Ignore]
        public List<TPart> Parts { get; set; }

        /// <summary>
        /// Technicians planned for the work order.
        /// </summary>
        [Ignore]
        public List<TTechnician> Technicians { get; set; }

        /// <summary>
        /// States the work order may be moved to.
        /// </summary>
        [Ignore]
        public List<TAuthorizedState> AuthorizedStates { get; set; }

        /// <summary>
        /// Files of the work order.
        /// </summary>
        [Ignore]
        public List<TFile> Files { get; set; }

        /// <summary>
        /// Files of the documents related to the work order.
        /// </summary>
        [Ignore]
        public List<TRelatedFile> RelatedFiles { get; set; }

        /// <summary>
        /// Jobs of the work order, with their tasks and files.
        /// </summary>
        [Ignore]
        public List<TJobTask> JobTasks { get; set; }

        /// <summary>
        /// Meters to read.
        /// </summary>
        [Ignore]
        public List<TMeter> Meters { get; set; }

        /// <summary>
        /// Signatures of the work order.
        /// </summary>
        [Ignore]
        public List<TSignature> Signatures { get; set; }

        /// <summary>
        /// Simple tasks of the work order.
        /// </summary>
        [Ignore]
        public List<TTask> Tasks { get; set; }

        /// <summary>
        /// Users who work on the work order.
        /// </summary>
        [Ignore]
        public List<TUserInLine> UsersInLines { get; set; }
    }
}
