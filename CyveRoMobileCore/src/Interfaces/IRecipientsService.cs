/*
 * Contract for recipient lookups: one recipient by id or by code within a body, all recipients in
 * light form, a text search within a body that takes a notIn list, and a body membership check.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using CyveRo.Mobile.Core.Models;
namespace CyveRo.Mobile.Core.Interfaces
{
    public interface IRecipientsService
    {
        Task<BackOfficeRecipient> GetRecipientLight(string id);
        Task<BackOfficeRecipient> GetRecipientLightByCode(string code, string refBody);
        IList<BackOfficeRecipient> GetRecipientsLight();
        Task<IList<ObjectId>> GetRecipientsLightWhere(string search, string refBody, List<string> notIn);
        bool IsRecipientOnBody(string recipientId, string bodyId);
    }
}
