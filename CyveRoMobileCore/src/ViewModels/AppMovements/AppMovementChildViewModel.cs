/*
 * Base for the child view models of a movement screen, giving subclasses the movement being edited
 * through AppMvt, which is read from the injected current-document service on each access.
 */
using CyveRo.Mobile.Core.Interfaces;
using CyveRo.Mobile.Core.ViewModels.Common;
using MvvmCross.Logging;

namespace CyveRo.Mobile.Core.ViewModels.AppMovements
{
    public abstract class AppMovementChildViewModel : ChildViewModel, IAppMovementChildViewModel
    {
        private readonly ICurrentEditingDocument currentEditingDocument;

        protected AppMovementChildViewModel(ICheckAuthService checkAuthService, ICurrentEditingDocument currentEditingDocument, IMvxLogProvider mvxLogProvider, INewControlService newControlService) : base(checkAuthService, mvxLogProvider, newControlService)
        {
            this.currentEditingDocument = currentEditingDocument;
        }
        #region Globals
        #endregion

        /// <summary>
        /// Nothing in this class assigns it, so it stays null until it is set from outside.
        /// </summary>
        public IMovementService MovementService { get; set; }
        protected Models.AppMovement AppMvt { get => currentEditingDocument.AppMovement; }
    }
}
