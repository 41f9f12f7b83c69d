/*
 * Looks up back-office working request types by id, or by code within a body. It lists matching
 * ids from a search across body ids and can fetch one type together with its children.
 */
using CyveRo.Mobile.Core.Models;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CyveRo.Mobile.Core.Interfaces
{
    public interface IWorkingRequestTypeService
    {
        Task<BackOfficeWorkingRequestType> GetWorkingRequestTypeLight(string id);
        Task<BackOfficeWorkingRequestType> GetWorkingRequestTypeLightByCode(string code, string refBody);
        Task<IList<ObjectId>> GetWorkingRequestTypesLightWhere(string search, IList<string> bodyIds);
        Task<BackOfficeWorkingRequestType> GetWorkingRequestTypeWithChilds(string id);
    }
}
