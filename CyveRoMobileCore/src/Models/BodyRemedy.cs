using DMA.Common.Interfaces;
using DMA.Common.Models;
using CyveRo.Mobile.Core.Helpers;

namespace CyveRo.Mobile.Core.Models
{
    /// <summary>
    /// Implements the body - remedy link business entity for mobile applications.
    /// </summary>
    [TypeToUrl("WSBodyRemedy")]
    public class BodyRemedy : BodyRemedyMobile, IBusinessEntity
    {
        /// <summary>
        /// Adds only the IBusinessEntity mapping and the WSBodyRemedy route.
        /// </summary>
        public BodyRemedy() : base()
        {
        }

        /// <summary>
        /// Exposes the inherited Id through IBusinessEntity, read and write.
        /// </summary>
        string IBusinessEntity.Id { get => Id; set => Id = value; }
    }
}
