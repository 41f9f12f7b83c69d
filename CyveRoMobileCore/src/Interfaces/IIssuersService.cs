using System.Collections.Generic;
using System.Threading.Tasks;
using DMA.Common.Models;
using CyveRo.Mobile.Core.Models;

namespace CyveRo.Mobile.Core.Interfaces
{
    /// <summary>
    /// Issuers service
    /// </summary>
    public interface IIssuersService
    {
        /// <summary>
        /// Permet de récupérer les émetteurs pour le rechercher par filtre isWithOutOrWithBody
        /// </summary>
        /// <param name="refBody"></param>
        /// <returns></returns>
        Task<List<BackOfficeIssuer>> GetIssuersLightForBody(string refBody);

    }
}
