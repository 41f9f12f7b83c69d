using DMA.Common.Interfaces;
using DMA.Common.Models;
using CyveRo.Mobile.Core.Helpers;

namespace CyveRo.Mobile.Core.Models
{
    /// <summary>
    /// Implements the body - cause link business entity for mobile applications.
    /// </summary>
    [TypeToUrl("WSBodyCause")]
    public class BodyCause : BodyCauseMobile, IBusinessEntity
    {
        /// <summary>
        /// Adds only the IBusinessEntity mapping and the WSBodyCause route.
        /// </summary>
        public BodyCause() : base()
        {
        }

        /// <summary>
        /// Exposes the inherited Id through IBusinessEntity, read and write.
        /// </summary>
        string IBusinessEntity.Id { get => Id; set => Id = value; }
    }
}
