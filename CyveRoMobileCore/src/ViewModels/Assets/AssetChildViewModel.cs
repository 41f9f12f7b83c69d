/*
 * Base class for child view models that show one asset of the document being edited. The caller
 * sets AssetId, and derived classes read that asset's BackOfficeAsset through Asset.
 */
using CyveRo.Mobile.Core.Interfaces;
using CyveRo.Mobile.Core.Models;
using CyveRo.Mobile.Core.ViewModels.Common;
using MvvmCross.Logging;

namespace CyveRo.Mobile.Core.ViewModels.Assets
{
    public abstract class AssetChildViewModel : ChildViewModel
    {
        private ICurrentEditingDocument currentEditingDocument;

        public AssetChildViewModel(ICheckAuthService checkAuthService, IMvxLogProvider mvxLogProvider,
                                INewControlService newControlService, ICurrentEditingDocument currentEditingDocument) :
            base(checkAuthService, mvxLogProvider, newControlService)
        {
            this.currentEditingDocument = currentEditingDocument;
        }

        public string AssetId { get; set; }

        /// <summary>
        /// Looked up again on every access and never cached, so AssetId must be set and present in
        /// the document's Assets before Asset is read.
        /// </summary>
        protected BackOfficeAsset Asset => currentEditingDocument.Assets[AssetId].BackOfficeAsset;
    }
}
