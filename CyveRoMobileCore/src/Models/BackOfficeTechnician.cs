/*
 * Technician entity on the shared technician model with BackOfficeTechnicianBody as its body type,
 * tagged WSTechnician and IDeltaSyncItem; it adds no fields, only an explicit IBusinessEntity.Id
 * that forwards to the inherited Id.
 */
using System;
using DMA.Common.Interfaces;
using DMA.Common.Models;
using CyveRo.Mobile.Core.Helpers;
using CyveRo.Mobile.Core.Interfaces;
namespace CyveRo.Mobile.Core.Models
{
    [TypeToUrl("WSTechnician")]
    public class BackOfficeTechnician : BackOfficeTechnicianMobile<BackOfficeTechnicianBody>, IBusinessEntity, IDeltaSyncItem
    {
        #region Constructors and Destructors

        public BackOfficeTechnician()
        {
        }
        #endregion

        #region Properties

        String IBusinessEntity.Id { get => this.Id; set => this.Id = value; }
        #endregion
    }
}
