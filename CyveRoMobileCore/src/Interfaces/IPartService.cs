/*
 * Contract for part lookups: light parts by id or code, text searches that return ObjectId lists,
 * a part with its children, and a check of whether a part is on a body.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using CyveRo.Mobile.Core.Models;
namespace CyveRo.Mobile.Core.Interfaces
{
    public interface IPartService
    {
        Task<BackOfficePart> GetPartLight(string id);
        /// <summary>
        /// The code and search lookups filter by a list of body ids, a store id and a nullable
        /// stockManagement flag, so null is a valid argument there.
        /// </summary>
        Task<BackOfficePart> GetPartLightByCode(string code, IList<string> bodyIds, bool? stockManagement, string storeId);
        Task<IList<ObjectId>> GetPartsLightWhere(string search, IList<string> bodyIds, bool? stockManagement, string storeId);
        Task<BackOfficePart> GetPartWithChilds(string id);
        bool IsPartOnBody(string partId, string bodyId);
    }
}
