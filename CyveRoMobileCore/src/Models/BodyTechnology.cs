/*
 * Body-to-technology link entity, tagged WSBodyTechnology through TypeToUrl, mapping
 * IBusinessEntity.Id onto the inherited Id.
 */
using DMA.Common.Interfaces;
using DMA.Common.Models;
using CyveRo.Mobile.Core.Helpers;

namespace CyveRo.Mobile.Core.Models
{
    [TypeToUrl("WSBodyTechnology")]
    public class BodyTechnology : BodyTechnologyMobile, IBusinessEntity
    {
        public BodyTechnology()
        {
        }
        string IBusinessEntity.Id
        {
            get => base.Id;
            set => base.Id = value;
        }
    }
}
