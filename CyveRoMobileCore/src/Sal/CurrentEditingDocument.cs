/*
 * Holds the documents being edited as shared in-memory state. It has one optional movement,
 * inventory and work order, plus keyed collections of work orders, assets and work requests. The
 * collections start empty. Assets and WorkRequests cannot be replaced from outside, only filled or
 * cleared.
 */
using DMA.Common.ModelsAbstractClass;
using CyveRo.Mobile.Core.Interfaces;
using CyveRo.Mobile.Core.Models;
using System.Collections.Generic;

namespace CyveRo.Mobile.Core.Sal
{
    public class CurrentEditingDocument : ICurrentEditingDocument
    {
        public AppMovement AppMovement { get; set; } = null;

        public Dictionary<string, AppWorkOrder> AppWorkOrders { get; set; } = new Dictionary<string, AppWorkOrder>();

        public Dictionary<string, EditingBackOfficeAsset> Assets { get; private set; } = new Dictionary<string, EditingBackOfficeAsset>();

        public BackOfficeInventory BackOfficeInventory { get; set; } = null;

        public WorkOrder WorkOrder { get; set; } = null;

        public Dictionary<string, AppWorkRequestMobileAbstract<WRNewWorkRequestRecipient>> WorkRequests { get; private set; } = new Dictionary<string, AppWorkRequestMobileAbstract<WRNewWorkRequestRecipient>>();
    }
}
