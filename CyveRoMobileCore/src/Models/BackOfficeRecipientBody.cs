/*
 * Body part of the back-office recipient that adds IBusinessEntity to the shared body model; its
 * explicit Id member forwards reads and writes to the inherited Id.
 */
using System;
using DMA.Common.Interfaces;
using DMA.Common.Models;
namespace CyveRo.Mobile.Core.Models
{
    public class BackOfficeRecipientBody : BackOfficeRecipientBodyMobile, IBusinessEntity
    {
        #region Constructors and Destructors

        public BackOfficeRecipientBody()
        {
        }
        #endregion

        #region Properties

        String IBusinessEntity.Id { get => this.Id; set => this.Id = value; }
        #endregion
    }
}
