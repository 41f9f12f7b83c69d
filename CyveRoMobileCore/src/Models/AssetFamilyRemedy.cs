/*
 * Asset family–remedy link whose Equals and GetHashCode depend only on the AssetFamillyId and
 * RemedyId pair, so two links with the same pair count as one in hash sets and dictionaries.
 */
using CyveRo.Mobile.Core.Helpers;
using System;

namespace CyveRo.Mobile.Core.Models
{
    /// <summary>
    /// Implements the asset family - remedy link business entity  for mobile applications.
    /// </summary>
    [TypeToUrl("WSAssetFamilyRemedy")]
    public class AssetFamilyRemedy : BackOfficeAssetFamilyRemedy
    {
        public AssetFamilyRemedy()
            : base()
        {
        }

        /// <summary>
        /// Returns false for null or for any object that is not an AssetFamilyRemedy.
        /// </summary>
        public override bool Equals(object obj)
        {
            AssetFamilyRemedy ec = obj as AssetFamilyRemedy;
            if (ec == null)
            {
                return false;
            }
            return AssetFamillyId.Equals(ec.AssetFamillyId) && RemedyId.Equals(ec.RemedyId);
        }

        public override int GetHashCode()
        {
            // Combines the two id hashes with XOR, and a null id adds 0, so a link with both ids
            // null hashes to 0.
            return (AssetFamillyId?.GetHashCode() ?? 0) ^ (RemedyId?.GetHashCode() ?? 0);
        }
    }
}
