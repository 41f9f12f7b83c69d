/*
 * Unit entity built on UnitMobile and tagged WSUnit; it adds no state, only an explicit
 * IBusinessEntity.Id that forwards to the inherited Id.
 */
using System;
using DMA.Common;
using DMA.Common.Interfaces;
using CyveRo.Mobile.Core.Helpers;
namespace CyveRo.Mobile.Core.Models
{
    [TypeToUrl("WSUnit")]
    public class BackOfficeUnit : UnitMobile, IBusinessEntity
    {
        #region Constructors and Destructors
        public BackOfficeUnit() {}
        #endregion
        
        #region Properties

        String IBusinessEntity.Id { get => this.Id; set => this.Id = value; }
        #endregion
    }
}
