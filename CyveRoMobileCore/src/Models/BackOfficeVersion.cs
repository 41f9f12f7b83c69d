/*
 * Back-office version record, built on the shared info model as a business entity.
 */
using DMA.Common.Interfaces;
using DMA.Common.Models;
using CyveRo.Mobile.Core.Helpers;


namespace CyveRo.Mobile.Core.Models
{
    [TypeToUrl("WSBackOfficeInfo")]
    public class BackOfficeVersion : BackOfficeInfoMobile, IBusinessEntity
    {
    }
}
