/*
 * Empty subclass that makes the shared brand body a business entity.
 */
using DMA.Common.Interfaces;
using DMA.Common.Models;

namespace CyveRo.Mobile.Core.Models
{
    public class BackOfficeAssetBrandBody : DMA.Common.Models.BackOfficeAssetBrandBody, IBusinessEntity
    {
    }
}
