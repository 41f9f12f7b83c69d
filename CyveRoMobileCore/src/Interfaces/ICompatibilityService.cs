using DMA.Common.Enums;
using DMA.Common.Extensions;
using CyveRo.Mobile.Core.Models;

namespace CyveRo.Mobile.Core.Interfaces
{
    public interface ICompatibilityService
    {
        /// <summary>
        /// Get compatibilities and check if compatible
        /// </summary>
        /// <returns>True if BackOffice version is greater or equal than last mobile min version</returns>
        bool MobileAppIsCompatibleWithBackOffice(Product productName);

        /// <summary>
        /// Nullable result: null means neither older nor newer could be decided.
        /// </summary>
        bool? MobileAppIsOlderThanBackOffice(Product productName);

        /// <summary>
        /// Get number of version to compare
        /// </summary>
        int NumberOfVersionToCompare { get; }

        /// <summary>
        /// Null until a product has been set.
        /// </summary>
        Product? ProductName { get; }
    }
}
