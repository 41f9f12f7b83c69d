/*
 * Answers each work request type lookup by passing it to the injected database service, which does
 * all the querying; this class adds only a guard on the lookup by code.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using CyveRo.Mobile.Core.Interfaces;
using CyveRo.Mobile.Core.Models;

namespace CyveRo.Mobile.Core.Sal
{
    /// <summary>
    /// Local lookups of back-office work request types. The light forms leave the type's bodies
    /// unloaded.
    /// </summary>
    public class WorkingRequestTypeService : IWorkingRequestTypeService
    {
        private readonly IDBService dbService;

        public WorkingRequestTypeService(IDBService dbService)
        {
            this.dbService = dbService;
        }

        public async Task<BackOfficeWorkingRequestType> GetWorkingRequestTypeLight(string id) => await dbService.GetItemAsync<BackOfficeWorkingRequestType>(id);

        public async Task<BackOfficeWorkingRequestType> GetWorkingRequestTypeLightByCode(string code, string refBody)
        {
            // A null or empty code returns null without querying the database, so callers must
            // treat null as no matching type.
            if (string.IsNullOrEmpty(code))
                return null;

            return await dbService.GetWorkingRequestTypeLightByCode(code, refBody);
        }

        /// <summary>
        /// Yields only ObjectId entries rather than types; search and bodyIds reach the database
        /// service unchanged.
        /// </summary>
        public async Task<IList<ObjectId>> GetWorkingRequestTypesLightWhere(string search, IList<string> bodyIds)
            => await dbService.GetWorkingRequestTypesLightWhere(search, bodyIds);

        public async Task<BackOfficeWorkingRequestType> GetWorkingRequestTypeWithChilds(string id) => await dbService.GetWorkingRequestTypeWithChilds(id);
    }
}
