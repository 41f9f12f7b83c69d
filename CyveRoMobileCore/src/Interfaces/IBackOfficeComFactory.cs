/*
 * Returns an IBackOfficeComService with no argument, for a Config, or for a Product.
 */
using DMA.Common.Enums;
using CyveRo.Mobile.Core.Models;

namespace CyveRo.Mobile.Core.Interfaces
{
    public interface IBackOfficeComFactory
    {
        IBackOfficeComService GetBOComService();

        IBackOfficeComService GetBOComService(Config conf);

        IBackOfficeComService GetBOComService(Product productName);
    }
}
