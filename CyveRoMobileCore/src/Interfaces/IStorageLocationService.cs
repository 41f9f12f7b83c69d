/*
 * Contract for storage location lookups: light locations by id or code, a text search that returns
 * ObjectId lists, and a location with its children; unlike the store and part lookups, none of
 * these takes a body.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using CyveRo.Mobile.Core.Models;

namespace CyveRo.Mobile.Core.Interfaces
{
    public interface IStorageLocationService
    {
        Task<BackOfficeStorageLocation> GetStorageLocationLight(string id);
        Task<BackOfficeStorageLocation> GetStorageLocationLightByCode(string code);
        Task<IList<ObjectId>> GetStorageLocationLightWhere(string search);
        Task<BackOfficeStorageLocation> GetStorageLocationWithChilds(string id);
    }
}
