/*
 * Empty subclass that makes the shared family body a business entity.
 */
using DMA.Common.Interfaces;
using DMA.Common.Models;

namespace CyveRo.Mobile.Core.Models
{
    public class BackOfficeAssetFamilyBody : DMA.Common.Models.BackOfficeAssetFamilyBody, IBusinessEntity
    {
    }
}
