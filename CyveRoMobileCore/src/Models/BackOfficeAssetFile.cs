/*
 * Empty subclass that makes the shared asset file a business entity.
 */
using DMA.Common.Interfaces;
using DMA.Common.Models;
using System.Net.Http;

namespace CyveRo.Mobile.Core.Models
{
    public class BackOfficeAssetFile : DMA.Common.Models.BackOfficeAssetFileMobile, IBusinessEntity
    {
    }
}
