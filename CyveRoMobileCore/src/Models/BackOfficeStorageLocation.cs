/*
 * Storage location entity tagged TypeToUrl("WSStorageLocation") and IDeltaSyncItem; it adds no
 * state, and its explicit IBusinessEntity.Id reads and writes the inherited Id property.
 */
using System;
using DMA.Common.Interfaces;
using DMA.Common.Models;
using CyveRo.Mobile.Core.Helpers;
using CyveRo.Mobile.Core.Interfaces;
namespace CyveRo.Mobile.Core.Models
{
    [TypeToUrl("WSStorageLocation")]
    public class BackOfficeStorageLocation : BackOfficeStorageLocationMobile, IBusinessEntity, IDeltaSyncItem
    {
        #region Constructors and Destructors

        public BackOfficeStorageLocation()
        {
        }
        #endregion

        #region Properties

        String IBusinessEntity.Id { get => this.Id; set => this.Id = value; }
        #endregion
    }
}
