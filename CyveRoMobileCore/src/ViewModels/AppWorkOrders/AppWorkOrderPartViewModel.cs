/*
 * Presents and edits the part lines of the current work order, backed by the order's WOrder.Parts
 * list. InitializeChild loads the candidate stores and the default store for the order's body, and
 * decides whether the store column is shown. The Parts collection is built lazily from
 * WOrder.Parts, one NewPartVM per line, and cached until RaiseAllPropertiesChanged clears it. The
 * add, choose-part, choose-store, edit-quantity and delete actions first change the underlying
 * AppWOPart (or the service), then rebuild or replace the affected row. Every change ends in
 * RaisePartsChanged, which requests a sync and tells the parent to update.
 */
using DMA.Common.Enums;
using DMA.Common.Models;
using CyveRo.Mobile.Core.Interfaces;
using CyveRo.Mobile.Core.Models;
using CyveRo.Mobile.Core.ViewModels.Common;
using CyveRo.Mobile.Core.ViewModels.Parts;
using CyveRo.Mobile.Core.ViewModels.Store;
using MvvmCross.Commands;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;

namespace CyveRo.Mobile.Core.ViewModels.AppWorkOrders
{
    public class AppWorkOrderPartViewModel : AppWorkOrderChildViewModel
    {
        private readonly IAppWorkOrderService appWorkOrderService;
        private readonly IBackOfficeParametersService backOfficeParametersService;
        private readonly ICultureAndGlobalizationService cultureAndGlobalizationService;
        private readonly IMessageDialog messDial;
        private readonly IMovementService movementService;
        private readonly IMvxNavigationService navigationService;
        private readonly IPartService partService;
        private readonly IStoreService storeService;
        private readonly ITranslationsService transService;
        /// <summary>
        /// Set by SetDisplayStore and copied into each row when the row is built, so rows created
        /// before a change keep the old value.
        /// </summary>
        private bool displayStore = false;
        private ControlInfo achievedPartRight;
        private ControlInfo quantityPartRight;
        private ControlInfo storePartRight;
        /// <summary>
        /// Body id that the stores list was loaded for; ExecuteAddPart compares it with
        /// WOrder.RefBody to know when the stores must be reloaded.
        /// </summary>
        private string currentBodyId = null;
        private BackOfficeStore defaultStore;
        private MvxInteraction<int> scrollToInteraction;
        private string storeLabel;
        private string realQuantityLabel;
        private string achievedLabel;
        private IMvxAsyncCommand addPartCommand;
        private MvxAsyncCommand<NewPartVM> deleteNewPartCommand;
        /// <summary>
        /// Row cache: null means the next read of Parts rebuilds every row from WOrder.Parts.
        /// </summary>
        private MvxObservableCollection<NewPartVM> parts = null;
        private IList<ObjectId> stores = null;
        /// <summary>
        /// Part id passed to the store search; only ExecuteChooseStore assigns it, and only when
        /// store-management filtering is on.
        /// </summary>
        private string partId = null;

        public AppWorkOrderPartViewModel(ICheckAuthService checkAuthService, ICurrentEditingDocument currentEditingDocument, IAppWorkOrderService appWorkOrderService,
            IPartService partService, IBackOfficeParametersService backOfficeParametersService,
            ITranslationsService transService, IMessageDialog messDial, IMovementService movementService, IMvxLogProvider mvxLogProvider, 
            ICultureAndGlobalizationService cultureAndGlobalizationService, IMvxNavigationService navigationService, IStoreService storeService, INewControlService newControlService) :
            base(checkAuthService, currentEditingDocument, mvxLogProvider, newControlService)
        {
            this.transService = transService;
            this.appWorkOrderService = appWorkOrderService;
            this.backOfficeParametersService = backOfficeParametersService;
            this.messDial = messDial;
            this.cultureAndGlobalizationService = cultureAndGlobalizationService;
            this.movementService = movementService;
            this.navigationService = navigationService;
            this.partService = partService;
            this.storeService = storeService;
        }

        /// <summary>
        /// Blocks the calling thread while the default store loads, and tries again on each read
        /// for as long as the service keeps returning null.
        /// </summary>
        public BackOfficeStore DefaultStore { get { if (defaultStore == null) Task.Run(async () => await LoadDefaultStore()).Wait(); return defaultStore; } }

        /// <summary>
        /// The page counts as required while at least one line still has no store.
        /// </summary>
        public override bool Required { get { return StoreRequired; } }

        public IMvxInteraction<int> ScrollToInteraction
        {
            get
            {
                scrollToInteraction = scrollToInteraction ?? new MvxInteraction<int>();
                return scrollToInteraction;
            }
        }

        /// <summary>
        /// Reading Parts here builds the rows if they are not cached yet; e.g. three lines where
        /// one has a null Store gives true.
        /// </summary>
        public bool StoreRequired => Parts != null && Parts.Where(p => p.Store == null).Count() > 0;

        public override async Task InitializeChild()
        {
             // Must run before Parts is read, because SetDisplayStore and the rows use the stores
             // list and the store right that it loads.
             await GetStores();
        }

        private async Task GetStores()
        {
            // recup bons magasins en fonction du coté donneur d'ordre s'il y a une gestion avec ses propres articles
            stores = await storeService.GetStoreLightWhere(string.Empty, backOfficeParametersService.GetWorkOrderPartsParameters().IsFilterOnEntity ? new List<string> { WOrder.RefBody } : null);
            currentBodyId = WOrder.RefBody;

            SetDisplayStore();

            await LoadDefaultStore();
        }

        private async Task LoadDefaultStore()
        {
            defaultStore = await storeService.GetDefaultStore(WOrder.RefBody);
        }

        private void SetDisplayStore()
        {
            storePartRight = NewControlService.GetControlInfoForBody(ControlIdentifier.StorePart, WOrder.RefBody);

            var storeCount = stores?.Count ?? 0;
            // All three conditions are needed: the parameter, more than one store, and either
            // entity filtering or an enabled store right; e.g. DisplayStore on, 2 stores, no
            // entity filtering and a disabled right gives false.
            displayStore = backOfficeParametersService.GetWorkOrderPartsParameters().DisplayStore && storeCount > 1 && (backOfficeParametersService.GetWorkOrderPartsParameters().IsFilterOnEntity || storePartRight.Enabled);
        }

        public string AddPartLabel
        {
            get { return transService.GetLabel(Label.AddPartWithInteger); }
        }

        public override string ViewTitle
        {
            // The uppercased title is the resource-parts label when ShowOMTitle is set, otherwise
            // the articles label.
            get { return backOfficeParametersService.GetPartMovementsParameters().ShowOMTitle ? transService.GetLabel(Label.ResourceParts).ToUpper() : transService.GetLabel(Label.Articles).ToUpper(); }
        }

        public bool AddPartEnabled
        {
            get { return ViewIsEnabled; }
        }

        /// <summary>
        /// Created on first read and then reused, so bindings always see the same command instance.
        /// </summary>
        public IMvxAsyncCommand AddPartCommand => addPartCommand = addPartCommand ?? new MvxAsyncCommand(ExecuteAddPart);
        private ICommand DeleteNewPartCommand
        {
            get
            {
                // Shared by every row as its DeleteCommand and created once.
                deleteNewPartCommand = deleteNewPartCommand ?? new MvxAsyncCommand<NewPartVM>(ExecuteDeletePart);
                return deleteNewPartCommand;
            }
        }


        public MvxObservableCollection<NewPartVM> Parts
        {
            get
            {
                if (parts != null)
                    return parts;

                // Rights and labels are fetched again on every rebuild, so a change of body or
                // parameters shows up after the cache is cleared.
                achievedPartRight = NewControlService.GetControlInfoForBody(ControlIdentifier.PartAchieved, WOrder.RefBody);
                quantityPartRight = NewControlService.GetControlInfoForBody(ControlIdentifier.RealQuantityPart, WOrder.RefBody);
                SetDisplayStore();

                // An empty label hides the caption when the matching display parameter is off.
                storeLabel = backOfficeParametersService.GetWorkOrderPartsParameters().DisplayStore ? transService.GetLabel(Label.StoreWithValue) : string.Empty;
                realQuantityLabel = transService.GetLabel(Label.RealQuantity);
                achievedLabel = backOfficeParametersService.GetWorkOrderPartsParameters().DisplayAchieved ? transService.GetLabel(Label.AchievedPart) : string.Empty;

                List<NewPartVM> newParts = new List<NewPartVM>();
                if (WOrder.Parts != null && WOrder.Parts.Count > 0)
                {
                    // The first row is even and the flag alternates, so rows 0, 1, 2 get true,
                    // false, true.
                    bool isEven = true;
                    foreach (var appWoPart in WOrder.Parts)
                    {
                        // Each row is built synchronously in list order, so the rows keep the
                        // order of WOrder.Parts.
                        Task<NewPartVM> x = Task.Run<NewPartVM>(async () => await CreateLineAsync(appWoPart, isEven));
                        x.Wait();
                        newParts.Add(x.Result);
                        isEven = !isEven;
                    }
                    // The count check above guarantees at least one row, so Last cannot throw
                    // here.
                    newParts.Last().IsLast = true;
                }

                parts = new MvxObservableCollection<NewPartVM>(newParts);

                return parts;
            }
        }

        public override async Task RaiseAllPropertiesChanged()
        {
            // Clearing the cache makes the base refresh rebuild the rows from the current work
            // order.
            parts = null;
            await base.RaiseAllPropertiesChanged();
        }

        private async Task<BackOfficePart> ChoosePartAsync(string code)
        {
            try
            {
                var bodyIds = new List<string>();
                if (!String.IsNullOrEmpty(WOrder.RefBody)) bodyIds.Add(WOrder.RefBody);
                // The search is limited to the order's body when it has one and is seeded with the
                // given code; a null code becomes an empty search.
                var partRet = await navigationService.Navigate<PartSearchViewModel, PartSearchViewModelParameters, ItemSearchViewModelResult<BackOfficePart>>(new PartSearchViewModelParameters
                {
                    BodyIds = bodyIds,
                    SearchText = code ?? string.Empty,
                    IsVerifyItemExist = false,
                });

                // Gives null when the search returns no result or is cancelled, and callers then
                // leave the line unchanged.
                return partRet?.Item;
            }
            catch (TaskCanceledException)
            {
                return null;
            }
        }

        private async Task<BackOfficeStore> ChooseStoreAsync()
        {
            try
            {
                var bodyIds = new List<string>();
                if (!String.IsNullOrEmpty(WOrder.RefBody)) bodyIds.Add(WOrder.RefBody);

                var storeRet = await navigationService.Navigate<StoreSearchViewModel, StoreSearchViewModelParameters, ItemSearchViewModelResult<BackOfficeStore>>(new StoreSearchViewModelParameters
                {
                    BodyIds = backOfficeParametersService.GetWorkOrderPartsParameters().IsFilterOnEntity ? new List<string> { WOrder.RefBody } : null,
                    IsVerifyItemExist = true,
                    ItemWithChilds = false,
                    PartId = partId,
                    StockManagement = null
                });

                return storeRet?.Item;
            }
            catch (TaskCanceledException)
            {
                return null;
            }
        }

        private async Task<NewPartVM> CreateLineAsync(AppResourcePart appWoPart, bool isEven)
        {
            BackOfficePart part = await partService.GetPartLight(appWoPart.PartId);
            BackOfficeStore store = await storeService.GetStoreLight(appWoPart.StoreId);

            // The callbacks let the row start quantity editing and part or store selection in this
            // view model; when entity filtering is on, the store right decides whether the store
            // can be changed, otherwise it always can.
            var partVM = new NewPartVM(RaisePartsChanged, appWoPart, part, store,
                async (p) => await EditDifferenceAsync(p), async (p) => await ExecuteChoosePart(p), async (p) => await ExecuteChooseStore(p), ViewIsEnabled, cultureAndGlobalizationService, backOfficeParametersService.GetWorkOrderPartsParameters().IsFilterOnEntity ? storePartRight.Enabled : true)
            {
                IsEven = isEven,
                RealQuantityLabel = realQuantityLabel,
                AchievedLabel = achievedLabel,
                StoreLabel = storeLabel,
                DisplayStore = displayStore,
                DisplayRealQuantity = quantityPartRight.Visible,
                DisplayAchieved = backOfficeParametersService.GetWorkOrderPartsParameters().DisplayAchieved && achievedPartRight.Visible,
                DeleteCommand = DeleteNewPartCommand,
            };

            return partVM;
        }

        private async Task EditDifferenceAsync(NewPartVM partVm)
        {
            if (partVm != null)
            {
                try
                {
                    // A cancelled dialog throws TaskCanceledException, which is caught below, so
                    // the quantity stays as it was.
                    decimal result = await this.messDial.AskDecimalAsync(String.Empty, transService.GetLabel(Label.Reference), transService.GetLabel(Label.ValueQuantity));
                    // Negative input is clamped, so -3 becomes 0 while 2.5 is kept.
                    partVm.DifferenceQuantity = result < 0 ? 0 : result;

                    RaisePartsChanged(partVm);
                }
                catch (TaskCanceledException)
                {
                }
            }
        }

        private async Task ExecuteAddPart()
        {
            // reset wo part
            if (WOrder.Parts == null) WOrder.Parts = new List<AppWOPart>();

            var part = await ChoosePartAsync(String.Empty);
            if (part != null)
            {
                //verification du bon magasin
                if (!String.Equals(currentBodyId, WOrder.RefBody))
                {
                    await GetStores();
                }
                string storeId;
                // The store is picked in order: with no entity filtering, the default store (or
                // empty); with exactly one filtered store, that store; otherwise the store the
                // movement service gives for this part and body.
                if (!backOfficeParametersService.GetWorkOrderPartsParameters().IsFilterOnEntity) storeId = DefaultStore?.Id ?? string.Empty;
                else if (stores!=null && stores.Count.Equals(1)) storeId = stores.First().Id;
                else
                {
                    var store = await this.movementService.GetStoreFromSelectedPart(part.Id, WOrder.RefBody);
                    storeId = store?.Id ?? string.Empty;
                } 
                
                var newResourcePart = new AppWOPart
                {
                    PartId = part.Id,
                    UnitId = part.UnitId,
                    StoreId = storeId,
                    Code = part.Code,
                    DifferenceQuantity = decimal.One,
                };

                WOrder.Parts.Add(newResourcePart);

                // The new row's index equals the current count, so with 2 rows it becomes row 2
                // and is even.
                var newPartMV = await CreateLineAsync(newResourcePart, Parts.Count % 2 == 0);
                Parts.Add(newPartMV);

                RaisePartsChanged(newPartMV);
                // Nothing scrolls until the view has read ScrollToInteraction, because the field
                // stays null until then.
                scrollToInteraction?.Raise(Parts.Count - 1);
            }
        }

        private async Task ExecuteChoosePart(NewPartVM partVm)
        {
            if (partVm != null)
            {
                var part = (await ChoosePartAsync(partVm.ResourcePart?.Code ?? partVm.Code));
                if (part != null)
                {
                    // The model line is changed in place, then a fresh row replaces the old one at
                    // the same index, so the view redraws it with the new part.
                    partVm.ResourcePart.PartId = part.Id;
                    partVm.ResourcePart.UnitId = part.UnitId;
                    partVm.ResourcePart.Code = part.Code;

                    int index = Parts.IndexOf(partVm);
                    // Parity comes from the row position, e.g. index 3 gives an odd row.
                    var newPartVm = await CreateLineAsync(partVm.ResourcePart, index % 2 == 0);

                    Parts[index] = newPartVm;
                    RaisePartsChanged(newPartVm);
                }
            }
        }

        private async Task ExecuteChooseStore(NewPartVM partVm)
        {
            if (partVm != null)
            {
                if (backOfficeParametersService.GetWorkOrderPartsParameters().IsFilterOnStoreManagment)
                {
                    // Limits the store search to stores that manage this part.
                    partId = partVm.Part.Id;
                }
                var store = await ChooseStoreAsync();
                if (store != null)
                {
                    // Only the store id of the existing line changes; its part and quantity are
                    // kept.
                    partVm.ResourcePart.StoreId = store.Id;

                    int index = Parts.IndexOf(partVm);
                    var newPartVm = await CreateLineAsync(partVm.ResourcePart, index % 2 == 0);

                    Parts[index] = newPartVm;
                    RaisePartsChanged(newPartVm);
                }
            }
        }

        private async Task ExecuteDeletePart(NewPartVM appWOPartVM)
        {
            if (appWOPartVM != null)
            {
                bool delete = await messDial.AskAsync(transService.GetLabel(Label.ConfirmationDeletionOfThisPart), transService.GetLabel(Label.Reference), String.Empty, transService.GetLabel(Label.Delete));
                if (delete)
                {
                    // delete
                    await this.appWorkOrderService.DeletePartAsync(WOrder, appWOPartVM.Id);

                    int index = Parts.IndexOf(appWOPartVM);
                    if (index >= 0)
                    {
                        // Remove the part
                        Parts.RemoveAt(index);

                        // update chevron
                        for (int i = index, count = Parts.Count; i < count; i++) Parts[i].IsEven = (i % 2) == 0;
                    }

                    RaisePartsChanged(appWOPartVM);
                }
                else
                {
                    // Force to display the part
                    int index = Parts.IndexOf(appWOPartVM);
                    // Putting the same row back raises a replace notification, so the view redraws
                    // that row.
                    if (index >= 0) Parts[index] = Parts[index];
                }
            }
        }

        /// <summary>
        /// Called after every edit, addition or deletion, so the document is marked for sync and
        /// the parent view model refreshes.
        /// </summary>
        private void RaisePartsChanged(PartVM partVm)
        {
            SetSyncWanted();
            ParentNeedUpdate();
        }
    }
}
