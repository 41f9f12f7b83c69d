/*
 * Recipient record on the shared recipient model with BackOfficeRecipientBodyMobile as body,
 * adding a RefWR link and exposing Id through IRecipient (read-only) and IBusinessEntity
 * (read-write).
 */
using System;
using DMA.Common.Interfaces;
using DMA.Common.Models;
using CyveRo.Mobile.Core.ViewModels.Common;
namespace CyveRo.Mobile.Core.Models
{
    public class WReqRecipient : BackOfficeRecipientMobile<BackOfficeRecipientBodyMobile>, IBusinessEntity, IRecipient
    {
        #region Properties

        String IRecipient.Id => this.Id;
        #endregion

        #region Constructors and Destructors

        public WReqRecipient()
        {
            // Only RefWR is initialised; Id is not assigned here.
            this.RefWR = String.Empty;
        }
        #endregion

        #region Public Properties

        public String RefWR { get; set; }
        #endregion

        #region Properties

        String IBusinessEntity.Id { get => this.Id; set => this.Id = value; }
        #endregion
    }
}
