/*
 * Back-office recipient entity whose identity is its Id alone: Equals and GetHashCode both key on
 * Id, so two instances with the same Id count as one in hash sets and dictionaries even when their
 * names differ. ToString builds a display label from the names.
 */
using System;
using System.Globalization;
using DMA.Common.Interfaces;
using DMA.Common.Models;
using CyveRo.Mobile.Core.Helpers;
using CyveRo.Mobile.Core.Interfaces;
namespace CyveRo.Mobile.Core.Models
{
    [TypeToUrl("WSRecipient")]
    public class BackOfficeRecipient : BackOfficeRecipientMobile<BackOfficeRecipientBody>,IBusinessEntity, IDeltaSyncItem
    {
        #region Constructors and Destructors

        public BackOfficeRecipient()
        {
        }
        #endregion

        #region Methods

        public override Boolean Equals(Object obj)
        {
            var tmp = obj as BackOfficeRecipient;
            if (tmp == null)
            {
                return false;
            }
            return Object.Equals(this.Id, tmp.Id);
        }

        public override Int32 GetHashCode()
        {
            // A null Id hashes to 0, in line with Equals treating two null Ids as equal.
            return this.Id != null ? this.Id.GetHashCode() : 0;
        }

        public override String ToString()
        {
            if (!String.IsNullOrEmpty(this.FirstName)  || !String.IsNullOrEmpty(this.LastName))
            {
                // Example: LastName "X" with a null FirstName gives "X - ".
                return String.Format(CultureInfo.CurrentCulture, "{0} - {1}", this.LastName, this.FirstName);
            }
            else
            {
                return "--";
            }
        }
        #endregion

        #region Properties

        String IBusinessEntity.Id { get => this.Id; set => this.Id = value; }
        #endregion
    }
}
