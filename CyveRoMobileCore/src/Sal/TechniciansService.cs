using System.Collections.Generic;
using System.Threading.Tasks;
using CyveRo.Mobile.Core.Interfaces;
using CyveRo.Mobile.Core.Models;

namespace CyveRo.Mobile.Core.Sal
{
    /// <summary>
    /// Local lookups of back-office technicians. The light forms leave the technician's bodies
    /// unloaded.
    /// </summary>
    public class TechniciansService : ITechniciansService
    {
        private readonly IDBService dbService;

        public TechniciansService(IDBService dbService)
        {
            this.dbService = dbService;
        }

        public async Task<BackOfficeTechnician> GetTechnicianLight(string id) => await dbService.GetItemAsync<BackOfficeTechnician>(id);

        public async Task<BackOfficeTechnician> GetTechnicianLightByCode(string code, string refBody)
        {
            if (string.IsNullOrEmpty(code))
                return null;

            return await dbService.GetTechnicianLightByCode(code, refBody);
        }

        public IList<BackOfficeTechnician> GetTechniciansLight() => dbService.GetItems<BackOfficeTechnician>();

        public async Task<IList<ObjectId>> GetTechniciansLightWhere(string search, string refBody, List<string> notIn)
            => await dbService.GetTechniciansLightWhere(search, refBody, notIn);

        /// <summary>
        /// A technician, or a body, that is not given sets no limit, so the answer is then true.
        /// </summary>
        public bool IsTechnicianOnBody(string technicianId, string bodyId)
            => string.IsNullOrEmpty(technicianId) || string.IsNullOrEmpty(bodyId)
               || dbService.GetItemsCountWhere<BackOfficeTechnicianBody>(x => x.RefTechnician == technicianId && x.RefBody == bodyId) > 0;
    }
}
