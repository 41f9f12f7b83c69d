/*
 * Empty subclass that makes the shared state body a business entity.
 */
using DMA.Common.Interfaces;
using DMA.Common.Models;

namespace CyveRo.Mobile.Core.Models
{
    public class BackOfficeAssetStateBody : DMA.Common.Models.BackOfficeAssetStateBody, IBusinessEntity
    {
    }
}
