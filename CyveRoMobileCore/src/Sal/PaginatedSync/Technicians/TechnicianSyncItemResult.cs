/*
 * Collects what one technician sync must write: technicians to save, Ids to delete and bodies to
 * delete; each list starts empty and can never be replaced.
 */
using System.Collections.Generic;
using CyveRo.Mobile.Core.Interfaces;
using CyveRo.Mobile.Core.Models;

namespace CyveRo.Mobile.Core.Sal.PaginatedSync.Technicians
{
    public class TechnicianSyncItemResult : ISyncItemResult<BackOfficeTechnician>
    {
        public List<BackOfficeTechnician> ToSave { get; } = new List<BackOfficeTechnician>();

        public List<string> ToDelete { get; } = new List<string>();

        public List<BackOfficeTechnicianBody> ToDeleteBodies { get; } = new List<BackOfficeTechnicianBody>();
    }
}
