/*
 * Work-order technician record that adds a RefWO link to the shared resource-technician model and
 * exposes its Id and Achieved values through ITechnician and IBusinessEntity, each forwarding to
 * the inherited properties.
 */
using System;
using DMA.Common.Interfaces;
using DMA.Common.Models;
using CyveRo.Mobile.Core.ViewModels.Common;
namespace CyveRo.Mobile.Core.Models
{
    public class AppWOTechnician : AppResourceTechnicianMobile, IBusinessEntity, ITechnician
    {
        #region Properties

        bool ITechnician.Achieved { get => this.Achieved; set => this.Achieved = value; }
        string ITechnician.Id => this.Id;
        #endregion

        #region Constructors and Destructors

        public AppWOTechnician()
        {
            // Each new instance carries its own GUID string as Id and an empty RefWO rather than
            // null.
            this.Id = Guid.NewGuid().ToString();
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
