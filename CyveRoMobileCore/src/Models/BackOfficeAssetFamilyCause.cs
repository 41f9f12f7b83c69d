using DMA.Common.Interfaces;
using CyveRo.Mobile.Core.Helpers;

namespace CyveRo.Mobile.Core.Models
{
    /// <summary>
    /// Implements the asset family - cause link business entity  for mobile applications.
    /// </summary>
    [TypeToUrl("WSAssetFamilyCause")]
    public class BackOfficeAssetFamilyCause : DMA.Common.Models.BackOfficeAssetFamilyCause, IBusinessEntity
    {
        /// <summary>
        /// Adds the IBusinessEntity id mapping and the WSAssetFamilyCause route to the shared
        /// model.
        /// </summary>
        public BackOfficeAssetFamilyCause()
            : base()
        {
        }

        /// <summary>
        /// Exposes the inherited Id through IBusinessEntity, both read and write.
        /// </summary>
        string IBusinessEntity.Id { get => Id; set => Id = value; }
    }
}
