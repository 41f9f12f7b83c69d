/*
 * Body entry for a back-office work request type, exposing its inherited Id through
 * IBusinessEntity.
 */
using DMA.Common.Interfaces;
using DMA.Common.Models;

namespace CyveRo.Mobile.Core.Models
{
    public class BackOfficeWorkingRequestTypeBody : BackOfficeWorkingRequestTypeBodyMobile, IBusinessEntity
    {
        string IBusinessEntity.Id { get => base.Id; set => base.Id = value; }
    }
}
