/*
 * Contract holding the documents being edited: a movement, an inventory and a work order as
 * settable single values, and work orders, assets and work requests as dictionaries keyed by
 * string.
 */
using CyveRo.Mobile.Core.Models;
using DMA.Common.ModelsAbstractClass;
using DMA.Common.PresentationAbstractClass;
using System.Collections.Generic;

namespace CyveRo.Mobile.Core.Interfaces
{
    public interface ICurrentEditingDocument
    {
        AppMovement AppMovement { get; set; }

        Dictionary<string, AppWorkOrder> AppWorkOrders { get; }

        Dictionary<string, EditingBackOfficeAsset> Assets { get; }

        BackOfficeInventory BackOfficeInventory { get; set; }

        WorkOrder WorkOrder { get; set; }

        Dictionary<string, AppWorkRequestMobileAbstract<WRNewWorkRequestRecipient>> WorkRequests { get; }
    }
}
