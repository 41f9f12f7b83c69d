/*
 * Technician record with a RefWR link whose explicit members forward ITechnician's Achieved and
 * read-only Id, and IBusinessEntity's read-write Id, to the inherited properties.
 */
using System;
using DMA.Common.Interfaces;
using DMA.Common.Models;
using CyveRo.Mobile.Core.ViewModels.Common;
namespace CyveRo.Mobile.Core.Models
{
    public class WRNewTechnician : AppResourceTechnicianMobile, IBusinessEntity, ITechnician
    {
        #region Properties

        bool ITechnician.Achieved { get => this.Achieved; set => this.Achieved = value; }
        string ITechnician.Id => this.Id;
        #endregion

        #region Constructors and Destructors

        public WRNewTechnician()
        {
            // Each new instance takes a fresh GUID string as Id and an empty RefWR rather than
            // null.
            this.Id = Guid.NewGuid().ToString();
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
