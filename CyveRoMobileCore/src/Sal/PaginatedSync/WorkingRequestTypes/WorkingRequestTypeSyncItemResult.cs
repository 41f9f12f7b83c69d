/*
 * Holds one sync pass's working request types to save, the ids of those to delete, and the body
 * records to delete. WorkingRequestTypeSyncService fills ToDeleteBodies, and SaveSyncResult writes
 * all three lists in one transaction.
 */
using CyveRo.Mobile.Core.Interfaces;
using CyveRo.Mobile.Core.Models;
using System.Collections.Generic;

namespace CyveRo.Mobile.Core.Sal.PaginatedSync.WorkingRequestTypes
{
    public class WorkingRequestTypeSyncItemResult : ISyncItemResult<BackOfficeWorkingRequestType>
    {
        #region	ISyncItemResult<BackOfficeWorkingRequestType> Members

        public List<BackOfficeWorkingRequestType> ToSave { get; } = new List<BackOfficeWorkingRequestType>();
        public List<string> ToDelete { get; } = new List<string>();
        public List<BackOfficeWorkingRequestTypeBody> ToDeleteBodies { get; } = new List<BackOfficeWorkingRequestTypeBody>();

        #endregion
    }
}
