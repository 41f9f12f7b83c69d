using System.Threading.Tasks;
using DMA.Common.Enums;

namespace CyveRo.Mobile.Core.Interfaces
{
    /// <summary>
    /// Interface du service LatestVersion
    /// </summary>
    public interface ILatestVersionService
    {
        /// <summary>
        /// Proposition de mise à jour de l'application
        /// </summary>
        /// <returns>Un Task</returns>
        /// <param name="productName">Le nom du produit</param>
        Task ProposingUpdate(Product productName);
    }
}
