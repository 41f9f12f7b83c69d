/*
 * Collects everything one work-order sync pass must write: the work orders to save, the string ids
 * of work orders to delete, and per-kind lists of child records to delete. Every list is created
 * empty with the object and has only a getter, so callers fill the lists in place and cannot
 * replace them.
 */
using CyveRo.Mobile.Core.Interfaces;
using CyveRo.Mobile.Core.Models;
using System.Collections.Generic;

namespace CyveRo.Mobile.Core.Sal.PaginatedSync.WorkOrders
{
    public class WorkOrderSyncItemResult : ISyncItemResult<WorkOrder>
    {
        #region	ISyncItemResult<WorkOrder> Members

        /// <summary>
        /// Saves carry whole work orders, while top-level deletes carry only their string keys.
        /// </summary>
        public List<WorkOrder> ToSave { get; } = new List<WorkOrder>();
        public List<string> ToDelete { get; } = new List<string>();

        /// <summary>
        /// Child deletions keep whole child objects rather than ids, with one list for each child
        /// kind.
        /// </summary>
        public List<WOAuthorizedState> AuthStatesToDel { get; } = new List<WOAuthorizedState>();
        public List<WOFile> FilesToDel { get; } = new List<WOFile>();
        public List<WORelatedFile> RelatedFilesToDel { get; } = new List<WORelatedFile>();
        public List<WOPart> PartsToDel { get; } = new List<WOPart>();
        public List<WOTask> TasksToDel { get; } = new List<WOTask>();
        public List<WRTask> RTasksToDel { get; } = new List<WRTask>();
        public List<WOTechnician> TechniciansToDel { get; } = new List<WOTechnician>();
        public List<WOSignature> SignatureToDel { get; } = new List<WOSignature>();
        public List<WOMeter> WoMeterToDel { get; } = new List<WOMeter>();
        public List<WRMeter> WrMeterToDel { get; } = new List<WRMeter>();
        public List<UserInWosLine> UserInLinesToDel { get; } = new List<UserInWosLine>();
        public List<WOJobTask> JobTasksToDel { get; } = new List<WOJobTask>();
        public List<WOJobTaskTask> JobTaskTasksToDel { get; } = new List<WOJobTaskTask>();
        public List<WOJobTaskFile> JobTaskFilesToDel { get; } = new List<WOJobTaskFile>();
        public List<WRJobTask> RJobTasksToDel { get; } = new List<WRJobTask>();
        public List<WRJobTaskTask> RJobTaskTasksToDel { get; } = new List<WRJobTaskTask>();
        #endregion
    }
}
