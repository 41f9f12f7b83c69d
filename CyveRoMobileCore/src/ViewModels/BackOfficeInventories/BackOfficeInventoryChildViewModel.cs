/*
 * Base for child screens of an inventory detail view: each child reads the inventory being edited
 * from a shared current-document service each time, not from a copy of its own. Its report, body
 * id and shared flag fall back to null, an empty string and false when no inventory is set.
 */
using CyveRo.Mobile.Core.Interfaces;
using CyveRo.Mobile.Core.Models;
using MvvmCross.Logging;
using CyveRo.Mobile.Core.ViewModels.Common;

namespace CyveRo.Mobile.Core.ViewModels.BackOfficeInventories
{
    public abstract class BackOfficeInventoryChildViewModel : ChildViewModel
    {
        private ICurrentEditingDocument currentEditingDocument;

        protected BackOfficeInventoryChildViewModel(ICheckAuthService checkAuthService,
                                                    ICurrentEditingDocument currentEditingDocument,
                                                    IMvxLogProvider mvxLogProvider,
                                                    INewControlService newControlService) : base(checkAuthService,
                                                                                                 mvxLogProvider,
                                                                                                 newControlService)
        {
            this.currentEditingDocument = currentEditingDocument;
        }

        /// <summary>
        /// Virtual so a child can take its inventory from elsewhere; the derived properties below
        /// follow the override.
        /// </summary>
        protected virtual BackOfficeInventory BackOfficeInventory => currentEditingDocument.BackOfficeInventory;
        protected InventoryReport Report => BackOfficeInventory?.Report;
        /// <summary>
        /// Children of this kind never block the parent's send command.
        /// </summary>
        public override bool Required => false;
        protected string BodyId => BackOfficeInventory?.BodyId ?? string.Empty;
        protected bool SharedData => BackOfficeInventory?.SharedData ?? false;
    }
}
