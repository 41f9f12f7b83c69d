/*
 * Builds and edits the list of parts for the current work order body, and flags the order for sync
 * after each change. The Parts getter builds the list once and caches it. It reads rights and
 * parameters, loads the store list, then makes one row per order part that has a matching report
 * entry, followed by one row per new part, alternating IsEven as it goes. The add, choose-part,
 * choose-store and quantity handlers are passed as callbacks to each row view model. After
 * navigating to a search screen or asking for a value, they update the report record, rebuild the
 * affected row in place and call RaisePartsChanged.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using DMA.Common.Enums;
using DMA.Common.ModelsAbstractClass;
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
using Label = DMA.Common.Enums.Label;
using WOPart = CyveRo.Mobile.Core.Models.WOPart;
using WRJobTask = CyveRo.Mobile.Core.Models.WRJobTask;
using WRMeter = CyveRo.Mobile.Core.Models.WRMeter;
using WRNewPart = CyveRo.Mobile.Core.Models.WRNewPart;
using WRNewTechnician = CyveRo.Mobile.Core.Models.WRNewTechnician;
using WRPart = CyveRo.Mobile.Core.Models.WRPart;
using WRTask = CyveRo.Mobile.Core.Models.WRTask;
using WRTechnician = CyveRo.Mobile.Core.Models.WRTechnician;

namespace CyveRo.Mobile.Core.ViewModels.WorkOrders
{
    public class WorkOrderPartsViewModel : WorkOrderChildViewModel
    {
        #region Champs
        private readonly IBackOfficeParametersService backOfficeParametersService;
        private readonly ICultureAndGlobalizationService cultureAndGlobalizationService;
        private readonly IMessageDialog messDial;
        private readonly IMovementService movementService;
        private readonly IMvxNavigationService navigationService;
        private readonly IPartService partService;
        private readonly IStoreService storeService;
        private readonly ITranslationsService transService;
        private readonly IWorkOrderService workOrderService;
        /// <summary>
        /// Filled by the Parts getter, like quantityPartRight and storePartRight. CreatePartVMAsync
        /// reads all three, so they must be set before any row is built.
        /// </summary>
        private ControlInfo achivedPartRight;
        private IMvxAsyncCommand addPartCommand;
        private string achievedLabel;
        private MvxAsyncCommand<NewPartVM> deleteNewPartCommand;
        private BackOfficeStore defaultStore;
        private bool displayStore;
        private string dueQuantityLabel;
        private ControlInfo quantityPartRight;
        private string realQuantityLabel;
        private ControlInfo storePartRight;
        private string storeLabel;
        /// <summary>
        /// Snapshot taken when Parts is built. Other methods call GetWorkOrderPartsParameters again
        /// rather than reading this field.
        /// </summary>
        private WorkOrderPartsParameters workOrderPartsParameters;
        /// <summary>
        /// Part filter handed to the store search. It is only set when IsFilterOnStoreManagment is
        /// on, and it is never cleared, so it keeps the value from the last store edit that set it.
        /// </summary>
        private string partId = null;
        /// <summary>
        /// Cached row list. It stays null until Parts is first read with a work order present;
        /// after that it is changed in place.
        /// </summary>
        private MvxObservableCollection<PartVM> parts = null;
        /// <summary>
        /// Created lazily by ScrollToInteraction. ExecuteAddPart raises it through the field with
        /// ?., so nothing is raised if the property was never read.
        /// </summary>
        private MvxInteraction<int> scrollToInteraction;
        /// <summary>
        /// Store ids for the body. Null means not yet loaded, so LoadStores queries at most once
        /// after a successful load.
        /// </summary>
        private IList<ObjectId> stores = null;
        #endregion
        #region Constructeurs
        public WorkOrderPartsViewModel(ICheckAuthService checkAuthService,
                                       ICurrentEditingDocument currentEditingDocument,
                                       ITranslationsService transService,
                                       IMessageDialog messDial,
                                       IWorkOrderService workOrderService,
                                       IBackOfficeParametersService backOfficeParametersService,
                                       IMvxLogProvider mvxLogProvider,
                                       ICultureAndGlobalizationService cultureAndGlobalizationService,
                                       IMvxNavigationService navigationService,
                                       IPartService partService,
                                       IStoreService storeService,
                                       IMovementService movementService,
                                       INewControlService newControlService) : base(checkAuthService, currentEditingDocument, mvxLogProvider, newControlService)
        {
            this.transService = transService;
            this.messDial = messDial;
            this.backOfficeParametersService = backOfficeParametersService;
            this.workOrderService = workOrderService;
            this.partService = partService;
            this.cultureAndGlobalizationService = cultureAndGlobalizationService;
            this.movementService = movementService;
            this.navigationService = navigationService;
            this.storeService = storeService;
        }
        #endregion
        #region Augmented => BaseWOChildViewModelMobile
        /// <summary>
        /// The view counts as requiring input while any row that has a part has no store.
        /// </summary>
        public override bool Required => StoreRequired;
        /// <summary>
        /// Notification pour faire défiler vers un index donné
        /// </summary>
        public IMvxInteraction<int> ScrollToInteraction
        {
            get
            {
                // Created on first access so the view and ExecuteAddPart share the same instance.
                scrollToInteraction = scrollToInteraction ?? new MvxInteraction<int>();
                return scrollToInteraction;
            }
        }
        public bool StoreRequired
        {
            get
            {
                // Reading Parts here builds the list if needed. Rows whose Part is null are not
                // checked.
                return Parts != null && Parts.Any(p => p.Part != null && p.Store == null);
            }
        }
        public override async Task InitializeChild()
        {
            // Does nothing if the Parts getter has already loaded the stores.
            await LoadStores();
        }
        #endregion
        #region Test
        /// <summary>
        /// Commande d'ajout d'une pièce
        /// </summary>
        public IMvxAsyncCommand AddPartCommand => addPartCommand = addPartCommand ?? new MvxAsyncCommand(ExecuteAddPart);
        /// <summary>
        /// Private, because it is only handed to each NewPartVM as its DeleteCommand.
        /// </summary>
        private ICommand DeleteNewPartCommand => deleteNewPartCommand = deleteNewPartCommand ?? new MvxAsyncCommand<NewPartVM>(ExecuteDeletePart);
        /// <summary>
        /// Libellé du bouton d'ajout d'une pièce
        /// </summary>
        public string AddPartLabel => transService.GetLabel(Label.AddTask);
        /// <summary>
        /// ShowOMTitle chooses between the work order label and the parts label, upper-cased in
        /// both cases.
        /// </summary>
        public override string ViewTitle => backOfficeParametersService.GetPartMovementsParameters().ShowOMTitle ? transService.GetLabel(Label.Workorder).ToUpper() : transService.GetLabel(Label.PartsBody_label).ToUpper();
        public bool AddPartEnabled => ViewIsEnabled;
        /// <summary>
        /// Magasin par défaut
        /// </summary>
        public BackOfficeStore DefaultStore
        {
            get
            {
                // Only a non-null result is effectively cached. If the service returns null, the
                // next read queries it again.
                if (defaultStore == null)
                {
                    // The getter is synchronous, so the async lookup runs on the thread pool and
                    // the caller blocks until it completes.
                    var defaultStoreTask = Task.Run(async () => await storeService.GetDefaultStore(WOrder.RefBody));
                    defaultStoreTask.Wait();
                    defaultStore = defaultStoreTask.Result;
                }
                return defaultStore;
            }
        }
        /// <summary>
        /// Les pièces du corps d'un O.T.
        /// On fait le lien entre les pièces restituées par le serveur avec les pièces modifiées/rajoutées
        /// </summary>
        public MvxObservableCollection<PartVM> Parts
        {
            get
            {
                // Later edits replace or remove items in this same collection instead of
                // rebuilding it.
                if (parts != null) return parts;
                // This empty collection is not cached, so a read after WOrder is set still builds
                // the real list.
                if (WOrder == null) return new MvxObservableCollection<PartVM>();
                // Droits
                achivedPartRight = NewControlService.GetControlInfoForBody(ControlIdentifier.CorrelatedQte, WOrder.RefBody);
                quantityPartRight = NewControlService.GetControlInfoForBody(ControlIdentifier.PartQuantity, WOrder.RefBody);
                // Magasin
                storePartRight = NewControlService.GetControlInfoForBody(ControlIdentifier.PartStore, WOrder.RefBody);
                // Paramètres
                workOrderPartsParameters = backOfficeParametersService.GetWorkOrderPartsParameters();
                // On recharge la liste des magasins du corps
                Task.Run(async () => await LoadStores()).Wait();
                // Nombre de magasins associés au corps ou à l'entité
                var storesCount = stores?.Count ?? 0;
                // On affiche le magasin lorsque la liste des magasins associés au corps impliqué dans l'OT n'est pas vide et qu'il y a plus d'un magasin dans cette liste
                displayStore = workOrderPartsParameters.DisplayStore && storesCount > 1 && (backOfficeParametersService.GetWorkOrderPartsParameters().IsFilterOnEntity || storePartRight.Enabled);
                // Entête des pièces
                storeLabel = workOrderPartsParameters.DisplayStore ? transService.GetLabel(Label.StoreField_label) : string.Empty;
                // When a column is hidden its header label is an empty string; the real-quantity
                // label is always set.
                dueQuantityLabel = workOrderPartsParameters.DisplayDueQuantity ? transService.GetLabel(Label.ExpectedQty) : string.Empty;
                realQuantityLabel = transService.GetLabel(Label.RealQtyFieldMobile);
                achievedLabel = workOrderPartsParameters.DisplayAchieved ? transService.GetLabel(Label.CorrelatedQtyField) : string.Empty;
                List<PartVM> items = new List<PartVM>();
                // S'il y a un o.t.
                if (WOrder != null)
                {
                    // The first row built is even. Only rows actually added flip the flag, so
                    // skipped order parts do not break the alternation.
                    bool isEven = true;
                    //On récupère toutes les pièces machines sur l'Odt
                    if (WOrder.Parts != null)
                    {
                        foreach (var originResourcePart in WOrder.Parts)
                        {
                            // Order parts are matched to report parts by Id. An order part with no
                            // report entry produces no row. For example, order parts A, B, C with
                            // report entries for A and C give two rows, with A even and C odd.
                            var appResourcePart = WReport.Parts.FirstOrDefault(x => x.Id == originResourcePart.Id);
                            // S'il s'agit d'une modification de pièce
                            if (appResourcePart != null)
                            {
                                // Each row is built by blocking on the async factory, which keeps
                                // the rows in the order of the source list.
                                var partVMTask = Task.Run(async () => await CreatePartVMAsync(originResourcePart, appResourcePart, isEven));
                                partVMTask.Wait();
                                items.Add(partVMTask.Result);
                                isEven = !isEven;
                            }
                        }
                    }
                    //On récupère toutes les nouvelles pièces
                    if (WReport.NewParts != null)
                    {
                        // New parts from the report come after all order parts and continue the
                        // same alternation.
                        foreach (var newPart in WReport.NewParts)
                        {
                            var partVMTask = Task.Run(async () => await CreatePartVMAsync(newPart, isEven));
                            partVMTask.Wait();
                            items.Add(partVMTask.Result);
                            isEven = !isEven;
                        }
                    }
                    // Only the final row gets IsLast. Rows added later by ExecuteAddPart do not
                    // change this flag.
                    if (items.Count > 0)
                        items.Last().IsLast = true;
                }
                parts = new MvxObservableCollection<PartVM>(items);
                return parts;
            }
        }
        /// <summary>
        /// Opens the part search screen, filtered on the body when RefBody is non-empty, and
        /// returns the chosen part. It returns null if the search yields nothing or the navigation
        /// throws TaskCanceledException.
        /// </summary>
        private async Task<BackOfficePart> ChoosePartAsync(string code)
        {
            try
            {
                List<string> bodyIds = new List<string>();
                if (!string.IsNullOrEmpty(WOrder.RefBody))
                    bodyIds.Add(WOrder.RefBody);

                ItemSearchViewModelResult<BackOfficePart> ret = await navigationService.Navigate<PartSearchViewModel, PartSearchViewModelParameters, ItemSearchViewModelResult<BackOfficePart>>(new PartSearchViewModelParameters { BodyIds = bodyIds, SearchText = code ?? string.Empty, IsVerifyItemExist = false });
                return ret?.Item;
            }
            catch (TaskCanceledException)
            {
                return null;
            }
        }
        /// <summary>
        /// Choixe du magasin
        /// </summary>
        /// <returns></returns>
        private async Task<BackOfficeStore> ChooseStoreAsync()
        {
            try
            {
                List<string> bodyIds = new List<string>();
                if (!string.IsNullOrEmpty(WOrder.RefBody))
                    bodyIds.Add(WOrder.RefBody);

                // The body filter is applied only when IsFilterOnEntity is on, and
                // IsVerifyItemExist is true. It returns null when the search yields nothing or is
                // cancelled.
                ItemSearchViewModelResult<BackOfficeStore> ret = await navigationService.Navigate<StoreSearchViewModel, StoreSearchViewModelParameters, ItemSearchViewModelResult<BackOfficeStore>>(new StoreSearchViewModelParameters { BodyIds = backOfficeParametersService.GetWorkOrderPartsParameters().IsFilterOnEntity ? new List<string> { WOrder.RefBody } : null, IsVerifyItemExist = true, ItemWithChilds = false, PartId = partId, StockManagement = null });
                return ret?.Item;
            }
            catch (TaskCanceledException)
            {
                return null;
            }
        }
        /// <summary>
        /// Crée une WoartVM à partir d'une pièce
        /// </summary>
        /// <param name="resourcePart"></param>
        /// <returns></returns>
        private async Task<WOPartVM> CreatePartVMAsync(BackOfficeResourcePart originResourcePart, AppResourcePart appResourcePart, bool isEven)
        {
            // On cherche la pièce et le magasin envoyés par le BO, temporairement 
            BackOfficePart part = await partService.GetPartLight(appResourcePart.PartId);
            BackOfficeStore store = await storeService.GetStoreLight(appResourcePart.StoreId);
            // The part and store are fetched by id on every build, so a rebuilt row shows the
            // current PartId and StoreId. The last argument makes the store editable
            // unconditionally when the entity filter is off; otherwise it follows storePartRight.
            WOPartVM partVM = new WOPartVM(RaisePartsChanged,
                                            originResourcePart,
                                            appResourcePart,
                                            part,
                                            store,
                                            EditDifferenceAsync,
                                            EditStoreAsync,
                                            ViewIsEnabled,
                                            backOfficeParametersService,
                                            cultureAndGlobalizationService,
                                            backOfficeParametersService.GetWorkOrderPartsParameters().IsFilterOnEntity ? storePartRight.Enabled : true)
            {
                IsEven = isEven,
                StoreLabel = storeLabel,
                DueQuantityLabel = dueQuantityLabel,
                RealQuantityLabel = realQuantityLabel,
                AchievedLabel = achievedLabel,
                DisplayStore = displayStore,
                DisplayRealQuantity = quantityPartRight.Visible,
                DisplayDueQuantity = workOrderPartsParameters.DisplayDueQuantity,
                DisplayAchieved = workOrderPartsParameters.DisplayAchieved && achivedPartRight.Visible
            };
            return partVM;
        }
        /// <summary>
        /// Crée une NewPartVM à partir d'une pièce en 'Add'
        /// </summary>
        /// <returns></returns>
        private async Task<NewPartVM> CreatePartVMAsync(AppResourcePart appResourcePart, bool isEven)
        {
            // On cherche la pièce et le magasin envoyés par le BO, temporairement 
            BackOfficePart part = await partService.GetPartLight(appResourcePart.PartId);
            BackOfficeStore store = await storeService.GetStoreLight(appResourcePart.StoreId);
            // Unlike order-part rows, this row gets ExecuteChoosePart so its part can be replaced,
            // gets the delete command, and follows storePartRight for store editing whatever the
            // entity filter says.
            NewPartVM partVM = new NewPartVM(RaisePartsChanged,
                                             appResourcePart,
                                             part,
                                             store,
                                             EditDifferenceAsync,
                                             ExecuteChoosePart,
                                             ExecuteEditStore,
                                             ViewIsEnabled,
                                             cultureAndGlobalizationService,
                                             storePartRight.Enabled)
            {
                IsEven = isEven,
                StoreLabel = storeLabel,
                RealQuantityLabel = realQuantityLabel,
                AchievedLabel = achievedLabel,
                DisplayStore = displayStore,
                DisplayRealQuantity = quantityPartRight.Visible,
                DisplayAchieved = workOrderPartsParameters.DisplayAchieved && achivedPartRight.Visible,
                DeleteCommand = DeleteNewPartCommand
            };
            return partVM;
        }
        /// <summary>
        /// Editer le réalisé pour un WOPartVM
        /// </summary>
        /// <param name="partVM"></param>
        /// <returns></returns>
        private async Task EditDifferenceAsync(WOPartVM partVM)
        {
            if (partVM != null)
            {
                try
                {
                    // On demande la nouvelle quantité
                    decimal difference = await messDial.AskDecimalAsync(string.Empty, transService.GetLabel(Label.OK), transService.GetLabel(Label.RealQtyField));
                    // Negative input is clamped to 0. The stored value is then the change from the
                    // original real quantity: with an original of 5, entering 8 stores 3, and
                    // entering -2 stores -5.
                    if (difference < 0)
                        difference = 0;
                    partVM.DifferenceQuantity = difference - partVM.OriginResourcePart.RealQuantity;
                    RaisePartsChanged(partVM);
                }
                catch (TaskCanceledException)
                {
                }
            }
        }
        private async Task EditDifferenceAsync(NewPartVM partVm)
        {
            if (partVm != null)
            {
                try
                {
                    // On demande la nouvelle quantité
                    decimal difference = await messDial.AskDecimalAsync(string.Empty, transService.GetLabel(Label.OK), transService.GetLabel(Label.RealQtyField));
                    // A new part has no original quantity, so the entered value, clamped at 0, is
                    // stored as it is.
                    partVm.DifferenceQuantity = difference < 0 ? 0 : difference;
                    RaisePartsChanged(partVm);
                }
                catch (TaskCanceledException)
                {
                }
            }
        }
        private async Task EditStoreAsync(WOPartVM partVm)
        {
            if (partVm != null)
            {
                // On rémupère le nouveau magasin
                if (backOfficeParametersService.GetWorkOrderPartsParameters().IsFilterOnStoreManagment)
                {
                    // Restricts the store search to the row's part only when store-management
                    // filtering is on.
                    partId = partVm.ResourcePart.PartId;
                }
                BackOfficeStore store = await ChooseStoreAsync();
                if (store != null)
                {
                    // The store id is written to the report record first, so the rebuilt row picks
                    // it up. The row is rebuilt at its current index, with parity derived from
                    // that index.
                    partVm.ResourcePart.StoreId = store.Id;
                    int index = Parts.IndexOf(partVm);
                    WOPartVM newPartVm = await CreatePartVMAsync(partVm.OriginResourcePart, partVm.ResourcePart, index % 2 == 0);
                    Parts[index] = newPartVm;
                    RaisePartsChanged(newPartVm);
                }
            }
        }
        private async Task ExecuteAddPart()
        {
            // Creates the new-parts list on first add so Add below has a target.
            if (WOrder.WR.NewParts == null)
                WOrder.WR.NewParts = new List<WRNewPart>();
            BackOfficePart part = await ChoosePartAsync(string.Empty);
            if (part != null)
            {
                // With the entity filter on, the store comes from the movement service for this
                // part and body; otherwise the default store is used. An empty string is used when
                // neither yields one.
                var storeId = backOfficeParametersService.GetWorkOrderPartsParameters().IsFilterOnEntity ? (await movementService.GetStoreFromSelectedPart(part.Id, WOrder.RefBody))?.Id ?? string.Empty : DefaultStore?.Id ?? string.Empty;
                // On crée un nouveau item
                var wrNewPart = new WRNewPart
                {
                    PartId = part.Id,
                    UnitId = part.UnitId,
                    StoreId = storeId,
                    Code = part.Code,
                    DifferenceQuantity = 1
                };
                // The report record is added before the row is built, starting with
                // DifferenceQuantity 1.
                WOrder.WR.NewParts.Add(wrNewPart);
                NewPartVM newPartMV =
                    await CreatePartVMAsync(wrNewPart, Parts.Count % 2 == 0);
                Parts.Add(newPartMV);
                RaisePartsChanged(newPartMV);
                // Scrolls to the newly appended row, whose index is Count - 1.
                scrollToInteraction?.Raise(Parts.Count - 1);
            }
        }
        private async Task ExecuteChoosePart(NewPartVM partVm)
        {
            if (partVm != null)
            {
                // Starts the search pre-filled with the current code, falling back to the row's
                // own Code.
                BackOfficePart part = await ChoosePartAsync(partVm.ResourcePart?.Code ?? partVm.Code);
                if (part != null)
                {
                    // Updates the existing report record in place; StoreId and quantity are kept,
                    // and only part, unit and code change.
                    partVm.ResourcePart.PartId = part.Id;
                    partVm.ResourcePart.UnitId = part.UnitId;
                    partVm.ResourcePart.Code = part.Code;
                    int index = Parts.IndexOf(partVm);
                    NewPartVM newPartVm = await CreatePartVMAsync(partVm.ResourcePart, index % 2 == 0);
                    Parts[index] = newPartVm;
                    RaisePartsChanged(newPartVm);
                }
            }
        }
        private async Task ExecuteDeletePart(NewPartVM newPartVM)
        {
            if (newPartVM != null)
            {
                // On supprime ce service (si l'utilisateur ne s'y oppose)
                bool delete = await messDial.AskAsync(transService.GetLabel(Label.DeletePartTitle), transService.GetLabel(Label.OK), string.Empty, transService.GetLabel(Label.Cancel));
                if (delete)
                {
                    // The part is deleted from the work order through the service before the row
                    // is removed from the list.
                    await workOrderService.DeletePartAsync(WOrder, newPartVM.Id);
                    int index = Parts.IndexOf(newPartVM);
                    if (index >= 0)
                    {
                        // On ratafraichit toute la liste pour recalculer les alternances de couleurs
                        Parts.RemoveAt(index);
                        // Recomputes parity from the removed index to the end. For example,
                        // removing index 1 of 4 rows leaves the old rows 2 and 3 at indexes 1 and
                        // 2, with IsEven false and true.
                        for (int count = Parts.Count; index < count; index++)
                            Parts[index].IsEven = index % 2 == 0;
                    }
                    RaisePartsChanged(null);
                }
                else
                {
                    int index = Parts.IndexOf(newPartVM);
                    if (index >= 0)
                    {
                        // Juste pour rafraichir la sélection
                        Parts[index] = Parts[index];
                    }
                }
            }
        }
        private async Task ExecuteEditStore(NewPartVM partVm)
        {
            if (partVm != null)
            {
                // On rémupère le nouveau magasin
                if (backOfficeParametersService.GetWorkOrderPartsParameters().IsFilterOnStoreManagment)
                {
                    // Uses the resolved Part object here, whereas the order-part version uses the
                    // report record's PartId.
                    partId = partVm.Part.Id;
                }
                BackOfficeStore store = await ChooseStoreAsync();
                if (store != null)
                {
                    partVm.ResourcePart.StoreId = store.Id;
                    int index = Parts.IndexOf(partVm);
                    NewPartVM newPartVm = await CreatePartVMAsync(partVm.ResourcePart, index % 2 == 0);
                    Parts[index] = newPartVm;
                    RaisePartsChanged(newPartVm);
                }
            }
        }
        /// <summary>
        /// Charger les magasins relatives à l'O.T. en cours
        /// </summary>
        /// <returns></returns>
        private async Task LoadStores()
        {
            if (stores == null)
            {
                // An empty search text, with the body filter only when IsFilterOnEntity is on.
                stores = await storeService.GetStoreLightWhere(string.Empty, backOfficeParametersService.GetWorkOrderPartsParameters().IsFilterOnEntity ? new List<string> { WOrder.RefBody } : null);
            }
        }
        private void RaisePartsChanged(PartVM partVM)
        {
            // Each part change, including a deletion where null is passed, only marks the order as
            // wanting a sync.
            SetSyncWanted();
        }
        #endregion
    }
}
