/*
 * Asset family–cause link whose Equals and GetHashCode depend only on the AssetFamillyId and
 * CauseId pair, so two links with the same pair count as one in hash sets and dictionaries.
 */
using CyveRo.Mobile.Core.Helpers;
using System;

namespace CyveRo.Mobile.Core.Models
{
    /// <summary>
    /// Implements the asset family - cause link business entity  for mobile applications.
    /// </summary>
    [TypeToUrl("WSAssetFamilyCause")]
    public class AssetFamilyCause : BackOfficeAssetFamilyCause
    {
        public AssetFamilyCause()
            : base()
        {
        }

        /// <summary>
        /// Returns false for null or for any object that is not an AssetFamilyCause.
        /// </summary>
        public override bool Equals(object obj)
        {
            AssetFamilyCause ec = obj as AssetFamilyCause;
            if (ec == null)
            {
                return false;
            }
            return AssetFamillyId.Equals(ec.AssetFamillyId) && CauseId.Equals(ec.CauseId);
        }

        public override int GetHashCode()
        {
            // Combines the two id hashes with XOR, and a null id adds 0, so a link with both ids
            // null hashes to 0.
            return (AssetFamillyId?.GetHashCode() ?? 0) ^ (CauseId?.GetHashCode() ?? 0);
        }
    }
}
