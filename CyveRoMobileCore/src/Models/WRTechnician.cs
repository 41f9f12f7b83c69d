/*
 * Technician record with a RefWR link on the shared resource-technician model; unlike
 * WRNewTechnician it neither assigns an Id nor implements ITechnician.
 */
using System;
using DMA.Common.Interfaces;
using DMA.Common.Models;
namespace CyveRo.Mobile.Core.Models
{
    public class WRTechnician : AppResourceTechnicianMobile, IBusinessEntity
    {
        #region Constructors and Destructors

        public WRTechnician()
        {
            // The time difference starts at 0 and RefWR as an empty string.
            this.InterventionTimeDifferenceQuantity = 0;
            this.RefWR = String.Empty;
        }
        #endregion

        #region Public Properties

        public String RefWR { get; set; }
        #endregion

        #region Properties

        string IBusinessEntity.Id { get => this.Id; set => this.Id = value; }
        #endregion
    }
}
