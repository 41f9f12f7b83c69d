/*
 * Work-order task entity that adds only IBusinessEntity to the shared task model.
 */
using DMA.Common.Interfaces;
using DMA.Common.Models;

namespace CyveRo.Mobile.Core.Models
{
    public class WOTask : BackOfficeWorkOrderTaskMobile, IBusinessEntity
    {
    }
}
