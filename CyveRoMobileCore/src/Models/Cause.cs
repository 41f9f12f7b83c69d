/*
 * Cause entity whose equality and hash rest on its Id alone, so two causes with the same Id but
 * different Values are equal; ToString gives the Value for display.
 */
using DMA.Common.Interfaces;
using DMA.Common.Models;
using CyveRo.Mobile.Core.Helpers;

namespace CyveRo.Mobile.Core.Models
{
    /// <summary>
    /// Implements the cause business entity for mobile applications.
    /// </summary>
    [TypeToUrl("WSCause")]
    public class Cause : CauseMobile, IBusinessEntity
    {
        public Cause()
            : base()
        {
        }

        /// <summary>
        /// Returns false for null or for any object that is not a Cause; two causes with null Ids
        /// are equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            Cause ec = obj as Cause;
            if (ec == null)
            {
                return false;
            }
            // The comparison is ordinal and case-sensitive.
            return object.Equals(Id, ec.Id);
        }

        public override int GetHashCode()
        {
            // A null Id hashes to 0, which matches Equals treating two null Ids as equal.
            return Id != null ? Id.GetHashCode() : 0;
        }

        public override string ToString()
        {
            // A null or empty Value is shown as StringHelper.EmptyPlaceHolder.
            return string.IsNullOrEmpty(Value) ? StringHelper.EmptyPlaceHolder : Value;
        }
    }
}
