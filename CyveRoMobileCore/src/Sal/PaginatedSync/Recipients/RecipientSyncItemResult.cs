/*
 * Collects the outcome of syncing recipients in three lists: ids to delete, body rows to delete
 * and recipients to save. Each list starts empty and is read-only.
 */
using CyveRo.Mobile.Core.Interfaces;
using CyveRo.Mobile.Core.Models;
using System.Collections.Generic;

namespace CyveRo.Mobile.Core.Sal.PaginatedSync.Recipients
{
    public class RecipientSyncItemResult : ISyncItemResult<BackOfficeRecipient>
    {
        public List<string> ToDelete { get; } = new List<string>();

        public List<BackOfficeRecipientBody> ToDeleteBodies { get; } = new List<BackOfficeRecipientBody>();

        public List<BackOfficeRecipient> ToSave { get; } = new List<BackOfficeRecipient>();
    }
}
