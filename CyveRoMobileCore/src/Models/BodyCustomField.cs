/*
 * Body-to-custom-field link entity, tagged WSBodyCustomField through TypeToUrl, exposing its
 * inherited Id as IBusinessEntity.Id.
 */
using DMA.Common.Interfaces;
using DMA.Common.Models;
using CyveRo.Mobile.Core.Helpers;

namespace CyveRo.Mobile.Core.Models
{
    [TypeToUrl("WSBodyCustomField")]
    public class BodyCustomField : BodyCustomFieldMobile, IBusinessEntity
    {
        public BodyCustomField()
        {
        }

        string IBusinessEntity.Id
        {
            get => base.Id;
            set => base.Id = value;
        }
    }
}
