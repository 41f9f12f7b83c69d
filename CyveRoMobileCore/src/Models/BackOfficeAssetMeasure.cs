/*
 * Asset measure whose equality and hash are based on its Id.
 */
using DMA.Common.Interfaces;
using DMA.Common.Models;
using CyveRo.Mobile.Core.Helpers;
using System.Net.Http;

namespace CyveRo.Mobile.Core.Models
{
    public class BackOfficeAssetMeasure : DMA.Common.Models.BackOfficeAssetMeasureMobile, IBusinessEntity
    {
        /// <summary>
        /// Any other type or null gives false; otherwise the two Ids are compared with
        /// StringAreBackOfficeEqual.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;
            BackOfficeAssetMeasure measure = obj as BackOfficeAssetMeasure;
            if ((object)measure == null)
                return false;
            return StringHelper.StringAreBackOfficeEqual(Id, measure?.Id);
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
