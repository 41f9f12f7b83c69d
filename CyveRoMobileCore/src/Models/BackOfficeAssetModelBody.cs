/*
 * Empty subclass that makes the shared model body a business entity.
 */
using DMA.Common.Interfaces;
using DMA.Common.Models;

namespace CyveRo.Mobile.Core.Models
{
    public class BackOfficeAssetModelBody : DMA.Common.Models.BackOfficeAssetModelBody, IBusinessEntity
    {
    }
}
