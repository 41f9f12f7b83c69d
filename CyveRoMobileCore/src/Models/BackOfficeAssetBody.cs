/*
 * Empty subclass that makes the shared asset body a business entity.
 */
using DMA.Common.Interfaces;
using DMA.Common.Models;
using System.Net.Http;

namespace CyveRo.Mobile.Core.Models
{
    public class BackOfficeAssetBody : DMA.Common.Models.BackOfficeAssetBodyMobile, IBusinessEntity
    {
    }
}
