/*
 * Control parameter entity, tagged WSControlParam through TypeToUrl, with IBusinessEntity.Id
 * forwarded explicitly to the inherited Id.
 */
using DMA.Common.Interfaces;
using DMA.Common.Models;
using CyveRo.Mobile.Core.Helpers;

namespace CyveRo.Mobile.Core.Models
{
    [TypeToUrl("WSControlParam")]
    public class ControlParam : ControlMobile, IBusinessEntity
    {
        public ControlParam()
        {
        }
        string IBusinessEntity.Id
        {
            get => base.Id;
            set => base.Id = value;
        }
    }
}
