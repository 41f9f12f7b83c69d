/*
 * Body of the back-office technician that adds only IBusinessEntity, whose explicit Id member
 * reads and writes the inherited Id.
 */
using System;
using DMA.Common.Interfaces;
using DMA.Common.Models;
namespace CyveRo.Mobile.Core.Models
{
    public class BackOfficeTechnicianBody : BackOfficeTechnicianBodyMobile, IBusinessEntity
    {
        #region Constructors and Destructors

        public BackOfficeTechnicianBody()
        {
        }
        #endregion

        #region Properties

        String IBusinessEntity.Id { get => this.Id; set => this.Id = value; }
        #endregion
    }
}
