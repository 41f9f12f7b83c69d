/*
 * Holds the output of one issuer sync: issuers to save, issuer ids to delete and issuer bodies to
 * delete. The lists start empty and cannot be reassigned.
 */
using System.Collections.Generic;
using CyveRo.Mobile.Core.Interfaces;
using CyveRo.Mobile.Core.Models;

namespace CyveRo.Mobile.Core.Sal.PaginatedSync.Issuers
{
    public class IssuerSyncItemResult : ISyncItemResult<BackOfficeIssuer>
    {
        public List<string> ToDelete { get; } = new List<string>();
        public List<BackOfficeIssuerBody> ToDeleteBodies { get; } = new List<BackOfficeIssuerBody>();
        public List<BackOfficeIssuer> ToSave { get; } = new List<BackOfficeIssuer>();
    }
}
