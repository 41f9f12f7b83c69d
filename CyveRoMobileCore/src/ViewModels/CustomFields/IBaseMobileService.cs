/*
 * Searches BaseMobile records. A text search returns ObjectIds, and a single record is fetched by
 * id or by code, always with BaseMobileSearchViewModelParameters. ListBase and ListObjectId hold
 * lists that callers can set.
 */
using DMA.Common.Models;
using CyveRo.Mobile.Core.Models;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CyveRo.Mobile.Core.ViewModels.CustomFields
{
    public interface IBaseMobileService
    {
        IList<BaseMobile> ListBase { get; set; }
        IList<ObjectId> ListObjectId { get; set; }

        Task<BaseMobile> GetBaseMobileCode(string code, BaseMobileSearchViewModelParameters parameters);
        Task<BaseMobile> GetBaseMobileId(string id, BaseMobileSearchViewModelParameters parameters);
        Task<List<ObjectId>> GetObjectIds(string searchText, BaseMobileSearchViewModelParameters parameters);
    }
}
