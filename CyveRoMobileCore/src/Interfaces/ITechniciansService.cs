/*
 * Contract for technician lookups: one technician by id or by code within a body, all technicians
 * in light form, a text search within a body that takes a notIn list, and a body membership check.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using CyveRo.Mobile.Core.Models;

namespace CyveRo.Mobile.Core.Interfaces
{
    public interface ITechniciansService
    {
        Task<BackOfficeTechnician> GetTechnicianLight(string id);
        Task<BackOfficeTechnician> GetTechnicianLightByCode(string code, string refBody);
        IList<BackOfficeTechnician> GetTechniciansLight();
        Task<IList<ObjectId>> GetTechniciansLightWhere(string search, string refBody, List<string> notIn);
        bool IsTechnicianOnBody(string technicianId, string bodyId);
    }
}
