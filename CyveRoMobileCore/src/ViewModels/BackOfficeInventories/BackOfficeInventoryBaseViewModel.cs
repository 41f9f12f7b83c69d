/*
 * Base for screens that show one back-office inventory: the caller passes an inventory id as a
 * string and gets a bool back when the screen closes. The order is fixed: Prepare hands the id
 * (empty when null) to InitBackOfficeInventory, Initialize then runs LoadAsync and only after it
 * CreateChilds, and ViewDestroy saves or deletes the inventory before completing the caller's task
 * with true. Subclasses supply loading, child creation, sending and the dirty test. Sending is
 * allowed only when something changed and no child is marked Required.
 */
using CyveRo.Mobile.Core.Interfaces;
using CyveRo.Mobile.Core.Models;
using MvvmCross.Commands;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using CyveRo.Mobile.Core.ViewModels.Common;

namespace CyveRo.Mobile.Core.ViewModels.BackOfficeInventories
{
    public abstract class BackOfficeInventoryBaseViewModel<TChild> : ParentViewModel<TChild>,
                                                                     IMvxViewModel<string, bool>
            where TChild : IChildViewModel
    {
        private MvxAsyncCommand sendCommand;

        protected BackOfficeInventoryBaseViewModel(ICheckAuthService checkAuthService,
                                                   IProgressView progressView,
                                                   IMessageDialog messDial,
                                                   ITranslationsService transService,
                                                   IBackOfficeConfigService backOfficeConfigService,
                                                   IMvxNavigationService navigationService,
                                                   IMvxLogProvider mvxLogProvider,
                                                   IBoiSyncService boiSyncService,
                                                   ICultureAndGlobalizationService cultureAndGlobalizationService,
                                                   INewControlService newControlService) : base(checkAuthService,
                                                                                                progressView,
                                                                                                messDial,
                                                                                                transService,
                                                                                                backOfficeConfigService,
                                                                                                navigationService,
                                                                                                mvxLogProvider,
                                                                                                cultureAndGlobalizationService,
                                                                                                newControlService)
        {
            BoiSyncService = boiSyncService;
        }

        /// <summary>
        /// Set once in the constructor; subclasses use it to load, send and save the inventory.
        /// </summary>
        protected IBoiSyncService BoiSyncService { get; private set; }

        /// <summary>
        /// Created once; its can-execute test reads SendEnabled each time the command is asked.
        /// </summary>
        public IMvxAsyncCommand SendCommand => sendCommand = sendCommand ?? new MvxAsyncCommand(
                                                       ExecuteSendBackOfficeInventory,
                                                       () => SendEnabled
                                               );

        public TaskCompletionSource<object> CloseCompletionSource { get; set; }

        public override async Task Initialize()
        {
            await base.Initialize();
            // Runs after the base initialization and after Prepare has already given the id to the
            // subclass.
            await StartAsync();
        }

        public void Prepare(string parameter)
        {
            // A null id becomes an empty string so InitBackOfficeInventory never gets null.
            string boiId = parameter ?? string.Empty;
            InitBackOfficeInventory(boiId);
        }

        public override void ViewDestroy(bool viewFinishing)
        {
            // Saving or deleting happens on every destroy, before the caller's task is completed.
            SaveOrDeleteBackOfficeInventory();

            if (viewFinishing && CloseCompletionSource != null &&
                ! CloseCompletionSource.Task.IsCompleted && ! CloseCompletionSource.Task.IsFaulted)
            {
                // The caller awaiting this screen gets true when the view finishes and nothing has
                // completed the task yet.
                CloseCompletionSource?.TrySetResult(true);
            }

            base.ViewDestroy(viewFinishing);
        }

        protected abstract void CreateChilds();

        protected abstract Task ExecuteSendBackOfficeInventory(CancellationToken cancellationToken);

        protected abstract void InitBackOfficeInventory(string boiId);

        protected virtual async Task StartAsync()
        {
            // Children are created only after loading ends, so they are built over loaded data.
            await LoadAsync();
            CreateChilds();
        }

        protected abstract bool IsDirty();

        protected abstract Task LoadAsync();

        protected abstract void SaveOrDeleteBackOfficeInventory();

        /// <summary>
        /// True as soon as any child reports Required; with no children it is false.
        /// </summary>
        protected bool Required => Childs.Any(x => x.Required);

        /// <summary>
        /// Example: a changed inventory with one child still Required gives false, so sending waits
        /// until that child is filled.
        /// </summary>
        protected bool SendEnabled => IsDirty() && ! Required;
    }
}
