/*
 * Labour line tied to a work order report by WorkOrderReportId; it serves as both a business
 * entity and a technician, and both interfaces share one Id.
 */
using DMA.Common.Interfaces;
using DMA.Common.Models;
using CyveRo.Mobile.Core.ViewModels.Common;
using System;

namespace CyveRo.Mobile.Core.Models
{
    /// <summary>
    /// Implements the <see cref="AppWorkOrderLabourMobile"/> class.
    /// </summary>
    public class WorkOrderReportNewLabour : AppWorkOrderLabourMobile, IBusinessEntity, ITechnician
    {
        /// <summary>
        /// Holds the owning report's id, which stays an empty string until it is assigned.
        /// </summary>
        private string _WorkOrderReportId;

        /// <summary>
        /// Instanciates a new instance of the <see cref="WorkOrderReportNewLabour"/> class.
        /// </summary>
        public WorkOrderReportNewLabour()
        {
            // Each new line gets a fresh GUID string as Id, so lines are distinct before they are
            // saved.
            Id = Guid.NewGuid().ToString();
            WorkOrderReportId = string.Empty;
        }

        public string WorkOrderReportId { get => _WorkOrderReportId; set => _WorkOrderReportId = value; }
        string IBusinessEntity.Id { get => Id; set => Id = value; }
        /// <summary>
        /// Technicians can only read the Id; changing it goes through IBusinessEntity.Id or the
        /// inherited Id.
        /// </summary>
        string ITechnician.Id => Id;

        /// <summary>
        /// Reads and writes the inherited IsAchieved flag, so both views always agree.
        /// </summary>
        bool ITechnician.Achieved { get => IsAchieved; set => IsAchieved = value; }
    }
}
