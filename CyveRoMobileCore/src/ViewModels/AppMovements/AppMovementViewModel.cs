/*
 * Drives the screen for creating and sending one movement of a given AppMovementType. Prepare
 * receives the type from navigation. LoadAsync then loads the movement service, creates the
 * movement, registers it as the current editing document and settles the initial store.
 * CreateChilds builds the tab child view models from per-body control rights, and it needs
 * LoadAsync to have run first because it reads the movement. The send command stays enabled only
 * while the movement is dirty and not Required; sending validates, checks the connection, posts
 * the movement and closes the view on success.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CyveRo.Mobile.Core.Helpers;
using CyveRo.Mobile.Core.Interfaces;
using CyveRo.Mobile.Core.Models;
using CyveRo.Mobile.Core.ViewModels.Common;
using DMA.Common.Enums;
using MvvmCross;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using MvvmCross.Commands;
using MvvmCross.ViewModels;

namespace CyveRo.Mobile.Core.ViewModels.AppMovements
{
    public class AppMovementViewModel : AppMovementBaseViewModel<IAppMovementChildViewModel>, IMvxViewModel<AppMovementType, bool>
    {
        #region Constructor

        private readonly IBackOfficeParametersService backOfficeParametersService;
        private readonly ICurrentEditingDocument currentEditingDocument;
        private readonly IMovementService movementService;
        private readonly IStoreService storeService;

        public AppMovementViewModel(
            ICheckAuthService checkAuthService,
            IProgressView progressView,
            IMessageDialog messDial,
            ITranslationsService transService,
            IBackOfficeConfigService backOfficeConfigService,
            IMvxNavigationService navigationService,
            IMvxLogProvider mvxLogProvider,
            ICurrentEditingDocument currentEditingDocument,
            ICultureAndGlobalizationService cultureAndGlobalizationService,
            IMovementService movementService,
            IBackOfficeParametersService backOfficeParametersService,
            INewControlService newControlService,
            IStoreService storeService)
            : base(
            checkAuthService,
            progressView,
            messDial,
            transService,
            backOfficeConfigService,
            navigationService,
            mvxLogProvider,
            cultureAndGlobalizationService,
            newControlService)
        {
            this.currentEditingDocument = currentEditingDocument;
            this.movementService = movementService;
            this.backOfficeParametersService = backOfficeParametersService;
            this.storeService = storeService;
        }

        #endregion Constructor

        #region Public Properties

        /// <summary>
        /// Application movement type
        /// </summary>
        public AppMovementType AppMovementType { get; set; }

         #endregion Public Properties

        #region Override Properties

        /// <summary>
        /// Raised at the end of CreateChilds, after AreChildLoaded has become true.
        /// </summary>
        public override event EventHandler ChildLoaded;

        /// <summary>
        /// Areas if fully loaded ?
        /// </summary>
        public override bool AreChildLoaded { get { return areChildLoaded; } }

        /// <summary>
        /// Close the view only when we are idle
        /// </summary>
        public TaskCompletionSource<object> CloseCompletionSource { get; set; }

        /// <summary>
        /// Générique view title
        /// </summary>
        public override string TitleView
        {
            get
            {
                // ALL_USE_STEP and any unlisted type show an empty title.
                switch (AppMovementType)
                {
                    case AppMovementType.ON_STEP:
                        return TranslationsService.GetLabel(Label.BST_TRANSID_KTJ_HEADER);
                    case AppMovementType.OUT_STEP:
                        return TranslationsService.GetLabel(Label.BST_TRANSID_KEY_HEADER);
                    case AppMovementType.INV_STEP:
                        return TranslationsService.GetLabel(Label.BST_TRANSID_KTI_HEADER);
                    case AppMovementType.ALL_USE_STEP:
                        return string.Empty;
                    default: return string.Empty;
                }
            }
        }

        /// <summary>
        /// The null check comes first because IsDirty dereferences appMovement, which stays null
        /// until LoadAsync has run.
        /// </summary>
        protected override bool SendEnabled => appMovement != null && IsDirty() && !Required;

        private bool areChildLoaded = false;
        #endregion Override Properties

        #region Public Methods

        /// <summary>
        /// Re-queries SendCommand so its enabled state follows SendEnabled after the movement
        /// changes.
        /// </summary>
        public override void ParentNeedUpdate()
        {
            SendCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// AppMovementType is coupled with ControlIdentifier
        /// </summary>
        /// <param name="parameter"></param>
        public void Prepare(AppMovementType parameter)
        {
            // Must run before loading, because TitleView, CreateChilds, IsDirty, LoadAsync and the
            // control identifier helpers all branch on this type.
            AppMovementType = parameter;
        }

        /// <summary>
        /// Destroy view
        /// </summary>
        /// <param name="viewFinishing"></param>
        public override void ViewDestroy(bool viewFinishing)
        {
            if (viewFinishing)
            {
                // When the view is finishing, a still-pending close source is cancelled so
                // anything awaiting its task does not wait forever.
                if (CloseCompletionSource != null && !CloseCompletionSource.Task.IsCompleted && !CloseCompletionSource.Task.IsFaulted)
                    CloseCompletionSource?.TrySetCanceled();
            }

            base.ViewDestroy(viewFinishing);
        }

        #endregion Public Methods

        #region Construct Methods

        protected override void CreateChilds()
        {
            // Childs is locked while the list is built and its first item is selected.
            lock (Childs)
            {
                // The info tab is always the first candidate, so when it is visible it is the one
                // selected.
                List<Tuple<Type, ControlIdentifier>> listChilds = new List<Tuple<Type, ControlIdentifier>>
                {
                    new Tuple<Type, ControlIdentifier>(typeof(AppMovementInfoViewModel), ControlIdentifierTabInfo())                   
                };

                // The context tab is added only when the back-office parameter DisplayContextTuple
                // is on and the type is ON_STEP or OUT_STEP; INV_STEP never gets it.
                if (backOfficeParametersService.GetMovementsParameters().DisplayContextTuple && (AppMovementType == AppMovementType.ON_STEP || AppMovementType == AppMovementType.OUT_STEP))
                    listChilds.Add(new Tuple<Type, ControlIdentifier>(typeof(AppMovementContextViewModel), ControlIdentifierTabContext()));

                foreach (var childVM in listChilds)
                {
                    // Rights are looked up per tab identifier and the movement's body; a tab whose
                    // control is not visible is never created.
                    var controlInfo = NewControlService.GetControlInfoForBody(childVM.Item2, appMovement.BodyId);

                    if (controlInfo.Visible)
                    {
                        // An already sent movement keeps its tabs visible but disabled.
                        if (appMovement.IsSended) controlInfo.Enabled = false;
                        // Every listed type must derive from AppMovementChildViewModel, since the
                        // as-cast result is used right away; each child shares this view's
                        // movement service.
                        var child = Mvx.IoCProvider.IoCConstruct(childVM.Item1) as AppMovementChildViewModel;
                        child.ParentViewModel = this;
                        child.ViewRight = controlInfo;

                        child.MovementService = movementService;

                        Childs.Add(child);
                    }
                }

                // Selected is always the first item.
                if (Childs.Any())
                    Childs.First().Selected = true;
            }

            // The flag is set before the event so handlers already see AreChildLoaded as true.
            areChildLoaded = true;
            ChildLoaded?.Invoke(this, EventArgs.Empty);
        }
        #endregion Construct Methods
        protected override async Task ExecuteSendAppMovement()
        {
            // Nothing happens here when validation fails, and no progress wrapper is started.
            if (await movementService.ValidateMovement(appMovement))
            {
                await ExecuteSyncFunctionAsync(TranslationsService.GetLabel(Label.BH_MOVE_SAVE), async () =>
                {
                    if (await CheckConnection())
                    {
                        // The view closes only when the connection check passes and the send
                        // reports success; otherwise it stays open with the movement intact.
                        bool result = await movementService.SendMovement(appMovement);
                        if (result)
                            await NavigationService.Close(this);
                    }
                });

            }
        }

        /// <summary>
        /// Dirty means that any of body, comment, part or store is filled, or that the type is
        /// OUT_STEP or ON_STEP with a non-zero quantity. For example, a fresh OUT_STEP with empty
        /// fields and quantity 0 is clean, and quantity 2 makes it dirty. An INV_STEP with quantity
        /// 5 and empty fields stays clean.
        /// </summary>
        protected override bool IsDirty()
        {
            return string.IsNullOrEmpty(appMovement.BodyId) &&
                    string.IsNullOrEmpty(appMovement.Comment) &&
                    string.IsNullOrEmpty(appMovement.PartId) &&
                    string.IsNullOrEmpty(appMovement.StoreId) &&
                    !(
                    (AppMovementType == AppMovementType.OUT_STEP && appMovement.Quantity != decimal.Zero) ||
                    (AppMovementType == AppMovementType.ON_STEP && appMovement.Quantity != decimal.Zero)
                    )
                ? false : true;
        }

        /// <summary>
        /// Only ON_STEP maps to the ON tuple; every other type falls back to MOVEMENT_OUT_TUPLE,
        /// though CreateChilds asks only for ON_STEP and OUT_STEP.
        /// </summary>
        private ControlIdentifier ControlIdentifierTabContext()
        {
            switch (AppMovementType)
            {
                case (AppMovementType.ON_STEP):
                    return ControlIdentifier.MOVEMENT_ON_TUPLE;
                case (AppMovementType.OUT_STEP):
                    return ControlIdentifier.MOVEMENT_OUT_TUPLE;
            }

            return ControlIdentifier.MOVEMENT_OUT_TUPLE;
        }

        /// <summary>
        /// ALL_USE_STEP and any unlisted type fall back to the OUT general tuple.
        /// </summary>
        private ControlIdentifier ControlIdentifierTabInfo()
        {
            switch (AppMovementType)
            {
                case (AppMovementType.ON_STEP):
                    return ControlIdentifier.MOVEMENT_IN_GENERAL_TUPLE;
                case (AppMovementType.OUT_STEP):
                    return ControlIdentifier.MOVEMENT_OUT_GENERAL_TUPLE;
                case (AppMovementType.INV_STEP):
                    return ControlIdentifier.MOVEMENT_INV_GENERAL_TUPLE;
            }

            return ControlIdentifier.MOVEMENT_OUT_GENERAL_TUPLE;
        }

        #region Private Properties

        /// <summary>
        /// Null until LoadAsync creates it through the movement service.
        /// </summary>
        private AppMovement appMovement;
        #endregion Private Properties

        #region Load ViewModel

        protected override async Task LoadAsync()
        {
            // The service is loaded before CreateMovement builds the movement for the current
            // type.
            await movementService.LoadAsync();
            appMovement = movementService.CreateMovement(AppMovementType);
            // Assignation du movement en cours d'édition
            currentEditingDocument.AppMovement = appMovement;

            // With InitOnlyWithLastStore only the last used store is fetched; otherwise
            // GetDefaultOrLastUsedStore is asked with the movement's body id.
            BackOfficeStore storeInit = backOfficeParametersService.GetMovementsParameters().InitOnlyWithLastStore
                ? await storeService.GetLastUsedStore()
                : await storeService.GetDefaultOrLastUsedStore(appMovement.BodyId);

            // An invalid initial store clears the remembered last store to an empty string; the
            // chosen store is not assigned to the movement here.
            if (!movementService.ValidateStore(storeInit))
                storeService.SetLastStore(string.Empty);
        }

        #endregion Load ViewModel
    }
}
