using DMA.Common.Interfaces;
using DMA.Common.Models;
using CyveRo.Mobile.Core.Helpers;

namespace CyveRo.Mobile.Core.Models
{
    /// <summary>
    /// Implements the body - effect link business entity for mobile applications.
    /// </summary>
    [TypeToUrl("WSBodyEffect")]
    public class BodyEffect : BodyEffectMobile, IBusinessEntity
    {
        /// <summary>
        /// Adds only the IBusinessEntity mapping and the WSBodyEffect route.
        /// </summary>
        public BodyEffect() : base()
        {
        }

        /// <summary>
        /// Exposes the inherited Id through IBusinessEntity, read and write.
        /// </summary>
        string IBusinessEntity.Id { get => Id; set => Id = value; }
    }
}
