using DMA.Common.Interfaces;
using CyveRo.Mobile.Core.Helpers;

namespace CyveRo.Mobile.Core.Models
{
    /// <summary>
    /// Implements the asset family - effect link business entity  for mobile applications.
    /// </summary>
    [TypeToUrl("WSAssetFamilyEffect")]
    public class BackOfficeAssetFamilyEffect : DMA.Common.Models.BackOfficeAssetFamilyEffect, IBusinessEntity
    {
        /// <summary>
        /// Adds the IBusinessEntity id mapping and the WSAssetFamilyEffect route to the shared
        /// model.
        /// </summary>
        public BackOfficeAssetFamilyEffect()
            : base()
        {
        }

        /// <summary>
        /// Exposes the inherited Id through IBusinessEntity, both read and write.
        /// </summary>
        string IBusinessEntity.Id { get => Id; set => Id = value; }
    }
}
