/*
 * Work-order technician record that adds a RefWO link to the shared back-office technician model
 * and exposes the inherited Id through IBusinessEntity.
 */
using System;
using DMA.Common.Interfaces;
using DMA.Common.Models;
namespace CyveRo.Mobile.Core.Models
{
    public class WOTechnician : BackOfficeResourceTechnicianMobile, IBusinessEntity
    {
        #region Constructors and Destructors

        /// <summary>
        /// Starts both intervention times at 0 and RefWO as an empty string; no Id is assigned
        /// here.
        /// </summary>
        public WOTechnician()
        {
            this.DueInterventionTime = 0;
            this.RealInterventionTime = 0;
            this.RefWO = String.Empty;
        }
        #endregion

        #region Public Properties

        public String RefWO { get; set; }
        #endregion

        #region Properties

        String IBusinessEntity.Id { get => this.Id; set => this.Id = value; }
        #endregion
    }
}
