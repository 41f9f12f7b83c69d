/*
 * Work request title whose equality and hash are keyed on its Id.
 */
using DMA.Common.Interfaces;
using DMA.Common.Models;
using CyveRo.Mobile.Core.Helpers;
using CyveRo.Mobile.Core.Interfaces;

namespace CyveRo.Mobile.Core.Models
{
    [TypeToUrl("WSWorkRequestTitle")]
    public class WorkRequestTitle : WorkRequestTitleMobile, IBusinessEntity
    {
        #region PUBLIC METHODS
        /// <summary>
        /// Ids are compared through StringAreBackOfficeEqual rather than exact comparison; any
        /// argument that is not a WorkRequestTitle gives false.
        /// </summary>
        public override bool Equals(object obj)
        {
            WorkRequestTitle other = obj as WorkRequestTitle;
            if (other != null)
            {
                return StringHelper.StringAreBackOfficeEqual(this.Id, other.Id);
            }
            return false;
        }

        /// <summary>
        /// A null Id hashes to 0.
        /// </summary>
        public override int GetHashCode()
        {
            return this.Id != null ? this.Id.GetHashCode() : 0;
        }
        #endregion
    }
}
