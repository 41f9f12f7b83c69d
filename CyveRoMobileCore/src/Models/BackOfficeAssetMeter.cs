/*
 * Asset meter whose equality and hash are based on its Id.
 */
using DMA.Common.Interfaces;
using DMA.Common.Models;
using CyveRo.Mobile.Core.Helpers;
using System.Net.Http;

namespace CyveRo.Mobile.Core.Models
{
    public class BackOfficeAssetMeter : DMA.Common.Models.BackOfficeAssetMeterMobile, IBusinessEntity
    {
        /// <summary>
        /// Any other type or null gives false; otherwise the two Ids are compared with
        /// StringAreBackOfficeEqual.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;
            BackOfficeAssetMeter meter = obj as BackOfficeAssetMeter;
            if ((object)meter == null)
                return false;
            return StringHelper.StringAreBackOfficeEqual(Id, meter?.Id);
        }

        /// <summary>
        /// With a null Id it falls back to the base hash; otherwise it uses the string's own hash.
        /// </summary>
        public override int GetHashCode()
        {
            if (Id == null)
                return base.GetHashCode();
            else
                return Id.GetHashCode();
        }

        /// <summary>
        /// Returns Name as is, which may be null.
        /// </summary>
        public override string ToString()
        {
            return Name;
        }
    }
}
