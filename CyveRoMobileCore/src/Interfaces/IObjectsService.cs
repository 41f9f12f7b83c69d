/*
 * Contract for objects: it looks up light objects by id or by code, searches them into ObjectId
 * lists by text, body, optional entity type and parent, and loads an object with its children.
 * GetObjectsLightWhere has four overloads that add an object-with-meter filter, a cancellation
 * token, or both; the last one takes a nullable token. Component references are read from an
 * object into ObjectId lists and are also held in the settable RefComponents property.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using DMA.Common.Enums;
using CyveRo.Mobile.Core.Models;

namespace CyveRo.Mobile.Core.Interfaces
{
    public interface IObjectsService
    {
        IList<ObjectId> RefComponents { get; set; }

        Task<BackOfficeObject> GetObjectLight(string id);
        Task<BackOfficeObject> GetObjectLightByCode(string code, string refBody, EntityType? entityType);
        Task<IList<ObjectId>> GetObjectsLightWhere(string search, string refBody, EntityType? entityType, string refParent);
        Task<IList<ObjectId>> GetObjectsLightWhere(string search, string refBody, EntityType? entityType, string refParent, CancellationToken cancellationToken);
        Task<IList<ObjectId>> GetObjectsLightWhere(string search, string refBody, EntityType? entityType, string refParent, bool isObjectWithMeter);
        Task<IList<ObjectId>> GetObjectsLightWhere(string search, string refBody, EntityType? entityType, string refParent, bool isObjectWithMeter, CancellationToken? cancellationToken);
        int GetObjectsWithInputMeterCount();
        Task<BackOfficeObject> GetObjectWithChilds(string id);
        Task<string> GetComponentInComponents(string component);
        Task<IList<ObjectId>> GetRefComponentsFromObject(string objectName, string refBody);
        Task<IList<ObjectId>> GetRefComponentsFromObject(string objectName, string refBody, CancellationToken? cancellationToken);
    }
}
