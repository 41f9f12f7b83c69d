using System.Collections.Generic;
using System.Threading.Tasks;
using CyveRo.Mobile.Core.Interfaces;
using CyveRo.Mobile.Core.Models;

namespace CyveRo.Mobile.Core.Sal
{
    /// <summary>
    /// Local lookups of back-office recipients of work requests. The light forms leave the
    /// recipient's bodies unloaded.
    /// </summary>
    public class RecipientsService : IRecipientsService
    {
        private readonly IDBService dbService;

        public RecipientsService(IDBService dbService)
        {
            this.dbService = dbService;
        }

        public async Task<BackOfficeRecipient> GetRecipientLight(string id) => await dbService.GetItemAsync<BackOfficeRecipient>(id);

        public async Task<BackOfficeRecipient> GetRecipientLightByCode(string code, string refBody)
        {
            if (string.IsNullOrEmpty(code))
                return null;

            return await dbService.GetRecipientLightByCode(code, refBody);
        }

        public IList<BackOfficeRecipient> GetRecipientsLight() => dbService.GetItems<BackOfficeRecipient>();

        public async Task<IList<ObjectId>> GetRecipientsLightWhere(string search, string refBody, List<string> notIn)
            => await dbService.GetRecipientsLightWhere(search, refBody, notIn);

        /// <summary>
        /// A recipient, or a body, that is not given sets no limit, so the answer is then true.
        /// </summary>
        public bool IsRecipientOnBody(string recipientId, string bodyId)
            => string.IsNullOrEmpty(recipientId) || string.IsNullOrEmpty(bodyId)
               || dbService.GetItemsCountWhere<BackOfficeRecipientBody>(x => x.RefRecipient == recipientId && x.RefBody == bodyId) > 0;
    }
}
