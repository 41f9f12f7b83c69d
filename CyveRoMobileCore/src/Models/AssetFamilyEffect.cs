/*
 * Asset family–effect link whose Equals and GetHashCode depend only on the AssetFamillyId and
 * EffectId pair, so two links with the same pair count as one in hash sets and dictionaries.
 */
using CyveRo.Mobile.Core.Helpers;
using System;

namespace CyveRo.Mobile.Core.Models
{
    /// <summary>
    /// Implements the asset family - effect link business entity  for mobile applications.
    /// </summary>
    [TypeToUrl("WSAssetFamilyEffect")]
    public class AssetFamilyEffect : BackOfficeAssetFamilyEffect
    {
        public AssetFamilyEffect()
            : base()
        {
        }

        /// <summary>
        /// Returns false for null or for any object that is not an AssetFamilyEffect.
        /// </summary>
        public override bool Equals(object obj)
        {
            AssetFamilyEffect ec = obj as AssetFamilyEffect;
            if (ec == null)
            {
                return false;
            }
            return AssetFamillyId.Equals(ec.AssetFamillyId) && EffectId.Equals(ec.EffectId);
        }

        public override int GetHashCode()
        {
            // Combines the two id hashes with XOR, and a null id adds 0, so a link with both ids
            // null hashes to 0.
            return (AssetFamillyId?.GetHashCode() ?? 0) ^ (EffectId?.GetHashCode() ?? 0);
        }
    }
}
