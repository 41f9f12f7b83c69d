/*
 * User entity tagged WSUser whose equality and hash code rest on Id alone, with a "LastName -
 * FirstName" display string.
 */
using System;
using System.Globalization;
using DMA.Common.Interfaces;
using DMA.Common.Models;
using CyveRo.Mobile.Core.Helpers;
namespace CyveRo.Mobile.Core.Models
{
    [TypeToUrl("WSUser")]
    public class User : UserMobile, IBusinessEntity
    {
        #region Constructors and Destructors

        public User()
        {
        }
        #endregion

        #region Methods

        /// <summary>
        /// Users are equal when their Ids match; two null Ids match.
        /// </summary>
        public override Boolean Equals(Object obj)
        {
            var tmp = obj as User;

            if (tmp == null)
            {
                return false;
            }

            return Object.Equals(this.Id, tmp.Id);
        }

        public override int GetHashCode()
        {
            // Returns 0 for a null Id, keeping hashing consistent with Equals.
            return this.Id != null ? this.Id.GetHashCode() : 0;
        }

        public override String ToString()
        {
            // Unlike Requester there is no "--" fallback: null names become empty strings, so a
            // user with no names shows " - ".
            return string.Format(CultureInfo.CurrentCulture, "{0} - {1}", this.LastName?? string.Empty, this.FirstName?? string.Empty);
        }
        #endregion
    }
}
