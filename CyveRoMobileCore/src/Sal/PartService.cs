using System.Collections.Generic;
using System.Threading.Tasks;
using CyveRo.Mobile.Core.Interfaces;
using CyveRo.Mobile.Core.Models;

namespace CyveRo.Mobile.Core.Sal
{
    /// <summary>
    /// Local lookups of back-office parts. The light forms leave the part's bodies and stocks
    /// unloaded.
    /// </summary>
    public class PartService : IPartService
    {
        private readonly IDBService dbService;

        public PartService(IDBService dbService)
        {
            this.dbService = dbService;
        }

        public async Task<BackOfficePart> GetPartLight(string id) => await dbService.GetPartWithChilds(id, true);

        public async Task<BackOfficePart> GetPartLightByCode(string code, IList<string> bodyIds, bool? stockManagement, string storeId)
        {
            if (string.IsNullOrEmpty(code))
                return null;

            return await dbService.GetPartLightByCode(code, bodyIds, stockManagement, storeId);
        }

        public async Task<IList<ObjectId>> GetPartsLightWhere(string search, IList<string> bodyIds, bool? stockManagement, string storeId)
            => await dbService.GetPartsLightWhere(search, bodyIds, stockManagement, storeId);

        public async Task<BackOfficePart> GetPartWithChilds(string id) => await dbService.GetPartWithChilds(id);

        /// <summary>
        /// A part, or a body, that is not given sets no limit, so the answer is then true.
        /// </summary>
        public bool IsPartOnBody(string partId, string bodyId)
            => string.IsNullOrEmpty(partId) || string.IsNullOrEmpty(bodyId)
               || dbService.GetItemsCountWhere<BackOfficePartBody>(x => x.RefPart == partId && x.RefBody == bodyId) > 0;
    }
}
