using DMA.Common.Interfaces;
using CyveRo.Mobile.Core.Helpers;

namespace CyveRo.Mobile.Core.Models
{
    /// <summary>
    /// Implements the asset family - remedy link business entity  for mobile applications.
    /// </summary>
    [TypeToUrl("WSAssetFamilyRemedy")]
    public class BackOfficeAssetFamilyRemedy : DMA.Common.Models.BackOfficeAssetFamilyRemedy, IBusinessEntity
    {
        /// <summary>
        /// Adds the IBusinessEntity id mapping and the WSAssetFamilyRemedy route to the shared
        /// model.
        /// </summary>
        public BackOfficeAssetFamilyRemedy()
            : base()
        {
        }

        /// <summary>
        /// Exposes the inherited Id through IBusinessEntity, both read and write.
        /// </summary>
        string IBusinessEntity.Id { get => Id; set => Id = value; }
    }
}
