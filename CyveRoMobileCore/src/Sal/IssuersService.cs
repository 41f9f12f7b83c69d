/*
 * Passes the issuer lookup for a body straight to the database service and adds nothing of its
 * own, so the result for a null or unknown body is whatever that service returns.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using CyveRo.Mobile.Core.Interfaces;
using CyveRo.Mobile.Core.Models;

namespace CyveRo.Mobile.Core.Sal
{
    /// <summary>
    /// Local lookups of back-office issuers.
    /// </summary>
    public class IssuersService : IIssuersService
    {
        private readonly IDBService dbService;

        public IssuersService(IDBService dbService)
        {
            this.dbService = dbService;
        }

        public async Task<List<BackOfficeIssuer>> GetIssuersLightForBody(string refBody) => await dbService.GetIssuersLightForBody(refBody);
    }
}
