/*
 * Recipient record with a RefWR link that acts as IRecipient, whose read-only Id forwards to the
 * inherited Id, and as IBusinessEntity, whose Id forwards both reads and writes.
 */
using System;
using DMA.Common.Interfaces;
using DMA.Common.Models;
using CyveRo.Mobile.Core.ViewModels.Common;
namespace CyveRo.Mobile.Core.Models
{
    public class WRNewWorkRequestRecipient : AppWorkRequestResourceRecipientMobile, IBusinessEntity, IRecipient
    {
        #region Properties

        String IRecipient.Id => this.Id;
        #endregion

        #region Constructors and Destructors

        public WRNewWorkRequestRecipient()
        {
            // A fresh GUID string is assigned as Id on construction, with RefWR starting empty.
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
