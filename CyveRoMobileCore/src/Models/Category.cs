using DMA.Common.Interfaces;
using DMA.Common.Models;
using CyveRo.Mobile.Core.Helpers;

namespace CyveRo.Mobile.Core.Models
{
    /// <summary>
    /// Implements the category business entity for mobile applications.
    /// </summary>
    [TypeToUrl("WSCategory")]
    public class Category : CategoryMobile, IBusinessEntity
    {
        /// <summary>
        /// IBusinessEntity is met by inherited members; this class adds only the WSCategory route.
        /// </summary>
        public Category()
            : base()
        {
        }
    }
}
