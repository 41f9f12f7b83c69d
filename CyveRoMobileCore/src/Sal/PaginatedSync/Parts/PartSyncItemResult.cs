/*
 * Collects what a part sync decided: parts to save, plus part ids, bodies and stocks to delete.
 * Each list starts empty and the properties are get-only, so callers add to the lists rather than
 * replace them.
 */
using CyveRo.Mobile.Core.Interfaces;
using CyveRo.Mobile.Core.Models;
using System.Collections.Generic;

namespace CyveRo.Mobile.Core.Sal.PaginatedSync.Parts
{
    public class PartSyncItemResult : ISyncItemResult<BackOfficePart>
    {
        public List<string> ToDelete { get; } = new List<string>();

        public List<BackOfficePartBody> ToDeleteBodies { get; } = new List<BackOfficePartBody>();

        public List<BackOfficePartStock> ToDeletePartStocks { get; } = new List<BackOfficePartStock>() ;

        public List<BackOfficePart> ToSave { get; } = new List<BackOfficePart>();
    }
}
