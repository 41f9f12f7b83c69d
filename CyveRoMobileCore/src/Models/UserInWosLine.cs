/*
 * Line model built on UserInWorkOrdersLine that adds IBusinessEntity, whose explicit Id forwards
 * reads and writes to the inherited Id.
 */
using System;
using DMA.Common.Interfaces;
using DMA.Common.Models;
namespace CyveRo.Mobile.Core.Models
{
    public class UserInWosLine : UserInWorkOrdersLine, IBusinessEntity
    {
        #region Constructors and Destructors

        public UserInWosLine()
        {
        }
        #endregion

        #region Properties

        String IBusinessEntity.Id { get => this.Id; set => this.Id = value; }
        #endregion
    }
}
