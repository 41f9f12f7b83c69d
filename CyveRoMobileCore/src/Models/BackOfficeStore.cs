/*
 * Declares a store entity and its body type, each exposing the inherited Id through an explicit
 * IBusinessEntity.Id that forwards both get and set. Only BackOfficeStore carries the TypeToUrl
 * tag and IDeltaSyncItem, and it uses BackOfficeStoreBody as the generic body argument of
 * BackOfficeStoreMobile.
 */
using System;
using CyveRo.Mobile.Core.Helpers;
using CyveRo.Mobile.Core.Interfaces;
using DMA.Common.Interfaces;
using DMA.Common.Models;
namespace CyveRo.Mobile.Core.Models
{
    public class BackOfficeStoreBody : BackOfficeStoreBodyMobile, IBusinessEntity
    {
        #region Constructors and Destructors

        public BackOfficeStoreBody()
        {
        }
        #endregion

        #region Properties

        String IBusinessEntity.Id { get => this.Id; set => this.Id = value; }
        #endregion
    }
    [TypeToUrl("WSStore")]
    public class BackOfficeStore : BackOfficeStoreMobile<BackOfficeStoreBody>, IBusinessEntity, IDeltaSyncItem
    {
        #region Constructors and Destructors

        public BackOfficeStore()
        {
        }
        #endregion

        #region Properties

        String IBusinessEntity.Id { get => this.Id; set => this.Id = value; }
        #endregion
    }
}
