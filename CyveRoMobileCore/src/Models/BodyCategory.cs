using DMA.Common.Interfaces;
using DMA.Common.Models;
using CyveRo.Mobile.Core.Helpers;

namespace CyveRo.Mobile.Core.Models
{
    /// <summary>
    /// Implements the body - category link business entity for mobile applications.
    /// </summary>
    [TypeToUrl("WSBodyCategory")]
    public class BodyCategory : BodyCategoryMobile, IBusinessEntity
    {
        /// <summary>
        /// Adds only the IBusinessEntity mapping and the WSBodyCategory route.
        /// </summary>
        public BodyCategory()
            : base()
        {

        }

        /// <summary>
        /// Exposes the inherited Id through IBusinessEntity, read and write.
        /// </summary>
        string IBusinessEntity.Id { get => Id; set => Id = value; }
    }
}
