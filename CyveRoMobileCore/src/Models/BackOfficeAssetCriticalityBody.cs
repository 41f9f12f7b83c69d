/*
 * Empty subclass that makes the shared criticality body a business entity.
 */
using DMA.Common.Interfaces;
using DMA.Common.Models;

namespace CyveRo.Mobile.Core.Models
{
    public class BackOfficeAssetCriticalityBody : DMA.Common.Models.BackOfficeAssetCriticalityBody, IBusinessEntity
    {
    }
}
