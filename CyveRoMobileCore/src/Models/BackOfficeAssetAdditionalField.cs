using DMA.Common.Interfaces;
using DMA.Common.Models;
using CyveRo.Mobile.Core.Helpers;

namespace CyveRo.Mobile.Core.Models
{
    /// <summary>
    /// Implements the additional field business entity for mobile applications.
    /// </summary>
    public class BackOfficeAssetAdditionalField : BackOfficeAssetAdditionalFieldMobile, IBusinessEntity
    {
        public BackOfficeAssetAdditionalField()
            : base()
        {
        }

        /// <summary>
        /// Check equalty according to an <see cref="object"/>.
        /// </summary>
        /// <param name="obj"><see cref="object"/> to check.</param>
        /// <returns>If equal.</returns>
        public override bool Equals(object obj)
        {
            // A null argument is never equal to this instance.
            if (obj == null)
            {
                return false;
            }

            BackOfficeAssetAdditionalField ba = obj as BackOfficeAssetAdditionalField;
            if (ba != null)
            {
                // Identity is the Id alone, compared with the back office string rule; Name and
                // the other fields are ignored.
                return Id.StringAreBackOfficeEqual(ba?.Id);
            }
            return false;
        }

        public override int GetHashCode()
        {
            // With no Id the hash falls back to the base implementation, so two id-less instances
            // rarely hash alike.
            if (Id == null)
            {
                return base.GetHashCode();
            }

            // Instances that share an Id share this hash, which keeps them grouped together in
            // hashed collections.
            return Id.GetHashCode();
        }

        public override string ToString()
        {
            // Shows the field by its Name, which may be null.
            return Name;
        }

        string IBusinessEntity.Id { get => Id; set => Id = value; }
    }
}
