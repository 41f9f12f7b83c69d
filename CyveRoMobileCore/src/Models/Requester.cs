/*
 * Requester entity whose equality and hash code depend only on Id, with a display label built from
 * LastName and FirstName.
 */
using System;
using System.Globalization;
using DMA.Common.Interfaces;
using DMA.Common.Models;
using CyveRo.Mobile.Core.Helpers;
namespace CyveRo.Mobile.Core.Models
{
    [TypeToUrl("WSRequester")]
    public class Requester : RequesterMobile, IBusinessEntity
    {
        #region Constructors and Destructors

        public Requester()
        {
        }
        #endregion

        #region Methods

        public override Boolean Equals(Object obj)
        {
            var tmp = obj as Requester;
            if (tmp == null)
            {
                return false;
            }
            return Object.Equals(this.Id, tmp.Id);
        }

        public override Int32 GetHashCode()
        {
            // Returns 0 for a null Id so hashing stays consistent with Equals, which treats two
            // null Ids as equal.
            return this.Id != null ? this.Id.GetHashCode() : 0;
        }

        public override String ToString()
        {
            // Falls back to "--" only when both names are null or empty; one name alone still
            // gives a label, e.g. FirstName "Y" with no LastName gives " - Y".
            if (!String.IsNullOrEmpty(this.FirstName) || !String.IsNullOrEmpty(this.LastName))
            {
                return String.Format(CultureInfo.CurrentCulture, "{0} - {1}", this.LastName, this.FirstName);
            }
            else
            {
                return "--";
            }
        }
        #endregion
    }
}
