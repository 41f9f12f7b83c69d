/*
 * Labour line that serves as both a business entity and a technician; both interfaces read and
 * write the same inherited Id, and ITechnician.Achieved maps onto IsAchieved.
 */
using DMA.Common.Interfaces;
using DMA.Common.Models;
using CyveRo.Mobile.Core.ViewModels.Common;
using System;

namespace CyveRo.Mobile.Core.Models
{
    public class AppWorkOrderLabour : AppWorkOrderLabourMobile, IBusinessEntity, ITechnician
    {
        private string _WorkOrderId;

        public AppWorkOrderLabour()
        {
            // Each new instance gets a fresh GUID string as Id, so two unsaved lines never share
            // an Id.
            Id = Guid.NewGuid().ToString();
            WorkOrderId = string.Empty;
        }
        public string WorkOrderId { get => _WorkOrderId; set => _WorkOrderId = value; }
        string IBusinessEntity.Id { get => Id; set => Id = value; }
        string ITechnician.Id => Id;
        bool ITechnician.Achieved { get => IsAchieved; set => IsAchieved = value; }
    }
}
