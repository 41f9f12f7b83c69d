/*
 * Base for a parent screen that loads its data, builds child view models from it and exposes a
 * send command. Initialize runs base setup, then LoadAsync, then CreateChilds, and finally makes
 * the command re-query SendEnabled so the button reflects the loaded state. Subclasses supply
 * loading, child creation, sending and the enabled flag.
 */
using CyveRo.Mobile.Core.Interfaces;
using CyveRo.Mobile.Core.ViewModels.Common;
using MvvmCross.Commands;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace CyveRo.Mobile.Core.ViewModels.AppMovements
{
    public abstract class AppMovementBaseViewModel<TChild> : ParentViewModel<TChild>
        where TChild : IChildViewModel
    {
        /// <summary>
        /// Created on the first read of SendCommand and reused afterwards, so every binding sees
        /// the same instance.
        /// </summary>
        private MvxAsyncCommand sendCommand;
        protected abstract bool SendEnabled { get; }

        #region Constructor
        protected AppMovementBaseViewModel(ICheckAuthService checkAuthService, IProgressView progressView, IMessageDialog messDial, ITranslationsService transService, IBackOfficeConfigService backOfficeConfigService, IMvxNavigationService navigationService, IMvxLogProvider mvxLogProvider, ICultureAndGlobalizationService cultureAndGlobalizationService, INewControlService newControlService)
            : base(checkAuthService, progressView, messDial, transService, backOfficeConfigService, navigationService, mvxLogProvider, cultureAndGlobalizationService, newControlService)
        {
        }
        #endregion

        #region Initialize
        public override void Prepare()
        {
        }
        public override async Task Initialize()
        {
            await base.Initialize();
            await StartAsync();
            // The command only re-reads SendEnabled when this event fires, so without it the
            // button keeps whatever state it had before loading.
            SendCommand.RaiseCanExecuteChanged();
        }
        #endregion

        #region Protected methods
        protected virtual async Task StartAsync()
        {
            await LoadAsync();
            // Runs only after LoadAsync completes, so subclasses can build children from what was
            // loaded.
            CreateChilds();
        }

        protected abstract void CreateChilds();
        protected abstract Task ExecuteSendAppMovement();
        protected abstract bool IsDirty();
        protected abstract Task LoadAsync();
        #endregion

        #region Commands

        public IMvxAsyncCommand SendCommand
        {
            get
            {
                sendCommand = sendCommand ?? new MvxAsyncCommand(ExecuteSendAppMovement, () => SendEnabled);
                return sendCommand;
            }
        }
        #endregion

        protected virtual bool Required
        {
            get
            {
                // True if at least one child is required, and false when there are no children.
                return Childs.Any(x => x.Required);
            }
        }
    }
}
