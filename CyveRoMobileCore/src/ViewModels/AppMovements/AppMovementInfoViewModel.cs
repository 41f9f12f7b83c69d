/*
 * View model for the info page of one movement being edited, held in AppMvt by the base class. It
 * preselects a store at start, lets the user pick a store and a part through search screens, and
 * sets quantity, price, date and time through dialogs. Each choice updates AppMvt, raises change
 * notifications for the bound properties and calls ParentNeedUpdate so the parent can react. The
 * chosen part and store live in currentPart and currentStore; each one narrows the other's search,
 * and together they drive the stock lookups that fill in storage location, unit and price.
 * InitializeChild runs first and may already set the store.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using DMA.Common.Enums;
using CyveRo.Mobile.Core.Helpers;
using CyveRo.Mobile.Core.Interfaces;
using CyveRo.Mobile.Core.Models;
using CyveRo.Mobile.Core.ViewModels.Common;
using CyveRo.Mobile.Core.ViewModels.Parts;
using CyveRo.Mobile.Core.ViewModels.Store;
using MvvmCross.Commands;
using MvvmCross.Logging;
using MvvmCross.Navigation;

namespace CyveRo.Mobile.Core.ViewModels.AppMovements
{
    public class AppMovementInfoViewModel : AppMovementChildViewModel
    {
        private readonly IBackOfficeParametersService backOfficeParametersService;

        private readonly ICultureAndGlobalizationService cultureAndGlobalizationService;

        private readonly IMessageDialog messDial;

        private readonly IMvxNavigationService navigationService;

        private readonly IStoreService storeService;

        private readonly ITranslationsService transService;

        private IMvxCommand addQuantityCommand;

        private MvxCommand checkCommand;

        private IMvxCommand clearPartCommand;

        private IMvxCommand clearStoreCommand;

        private MvxCommand clearTimeCommand;

        private IMvxAsyncCommand inputPriceCommand;

        private IMvxAsyncCommand inputQuantityCommand;

        /// <summary>
        /// Upper limit for Quantity. AddQuantity and InputQuantity enforce it; the Quantity setter
        /// does not check it.
        /// </summary>
        private readonly decimal maxQuantity = NumericHelper.MaxMovementQuantityDecimal;

        private IMvxCommand removeQuantityCommand;

        private IMvxAsyncCommand selectPartCommand;

        private IMvxAsyncCommand selectStoreCommand;

        private IMvxAsyncCommand setDateMovementCommand;

        private IMvxAsyncCommand setTimeMovementCommand;

        /// <summary>
        /// The part the user picked. Null means no part is chosen, and AppMvt.PartId may then hold
        /// free text from PartFullText.
        /// </summary>
        private BackOfficePart currentPart;

        /// <summary>
        /// Filled only by UpdateStockInfo from the stock of currentPart in currentStore, so it
        /// changes whenever either one changes.
        /// </summary>
        private BackOfficeStorageLocation currentStorageLocation;

        /// <summary>
        /// The chosen store. SelectPart can also set it when the movement service has a single
        /// store, without touching AppMvt.StoreId.
        /// </summary>
        private BackOfficeStore currentStore;

        /// <summary>
        /// Unit of the part's stock in the current store. It is set by UpdateStockInfo and shown
        /// through StorageUnitName and QuantityName.
        /// </summary>
        private BackOfficeUnit currentUnit;

        public AppMovementInfoViewModel(
            ICheckAuthService checkAuthService,
            ICurrentEditingDocument currentEditingDocument,
            ICultureAndGlobalizationService cultureAndGlobalizationService,
            IMessageDialog messDial,
            ITranslationsService transService,
            IMvxNavigationService navigationService,
            IMvxLogProvider mvxLogProvider,
            IBackOfficeParametersService backOfficeParametersService,
            INewControlService newControlService,
            IStoreService storeService) : base(checkAuthService, currentEditingDocument, mvxLogProvider, newControlService)
        {
            this.messDial = messDial;
            this.navigationService = navigationService;
            this.transService = transService;

            this.backOfficeParametersService = backOfficeParametersService;
            this.storeService = storeService;

            this.cultureAndGlobalizationService = cultureAndGlobalizationService;
        }

        /// <summary>
        /// The movements parameter picks the starting store. If InitOnlyWithLastStore is set, only
        /// the last used store is taken; otherwise the default store is used, falling back to the
        /// last used one. RefreshStore is skipped when nothing is found because it reads store.Id,
        /// so StoreName stays empty and StoreRequired can stay true.
        /// </summary>
        public override async Task InitializeChild()
        {
            BackOfficeStore store;
            if (backOfficeParametersService.GetMovementsParameters().InitOnlyWithLastStore)
                store = await storeService.GetLastUsedStore();
            else
                store = await storeService.GetDefaultOrLastUsedStore((string)null);

            currentStore = store;

            if (currentStore != null)
                await RefreshStore(currentStore);
        }

        public string Comment
        {
            get => AppMvt.Comment;
            set
            {
                AppMvt.Comment = value;
                RaisePropertyChanged(() => Comment);
            }
        }

        /// <summary>
        /// The date row shows only when the parameters ask for it and the movement is an Output.
        /// PriceVisible and RecalculateVacVisible follow the same rule with their own flags.
        /// </summary>
        public bool DateMovementVisible => backOfficeParametersService.GetMovementsParameters().DisplayDate && (AppMvt.MovementType == AppMovementType.Output);

        public string PartFullText
        {
            // With a part chosen, it shows the text the culture service builds from the part's
            // code and name. Otherwise it echoes the raw AppMvt.PartId, or an empty string when
            // AppMvt is null.
            get => currentPart != null ? cultureAndGlobalizationService.GetFullTextWhenObjectSelected(currentPart.Code, currentPart.Name) : AppMvt?.PartId ?? string.Empty;
            set
            {
                // Typed text is stored as the part id only while no part object is chosen, so a
                // chosen part cannot be overwritten by editing the text.
                if (currentPart == null)
                    AppMvt.PartId = value;
            }
        }

        public string PartName => currentPart?.Name ?? string.Empty;

        public bool PartSelected => currentPart != null;

        public string PriceName
        {
            get
            {
                // The currency is appended when one is set, e.g. a price of 12.5 with currency EUR
                // reads "12.5 EUR" under the current culture.
                if (!string.IsNullOrEmpty(MovementService.DefaultCurrency))
                    return string.Format(CultureInfo.CurrentCulture, "{0} {1}", AppMvt.Price, MovementService.DefaultCurrency);

                return string.Format(CultureInfo.CurrentCulture, "{0}", AppMvt.Price);
            }
        }

        public bool PriceVisible => backOfficeParametersService.GetMovementsParameters().DisplayPrice && (AppMvt.MovementType == AppMovementType.Output);

        /// <summary>
        /// Raises the dependent QuantityName and QuantityRequired as well, so the displayed text
        /// and the required flag stay in step with the value.
        /// </summary>
        public decimal Quantity
        {
            get => AppMvt.Quantity;
            set
            {
                AppMvt.Quantity = value;
                RaisePropertyChanged(() => Quantity);
                RaisePropertyChanged(() => QuantityName);
                RaisePropertyChanged(() => QuantityRequired);

                ParentNeedUpdate();
            }
        }

        /// <summary>
        /// Joins the number with the unit name, e.g. "3 Box". It ends in a trailing space when no
        /// unit is known.
        /// </summary>
        public string QuantityName => string.Format(CultureInfo.CurrentCulture, "{0} {1}", AppMvt.Quantity, StorageUnitName);

        public bool RecalculateVac
        {
            get => AppMvt.RecalculateVac;
            set
            {
                AppMvt.RecalculateVac = value;
                RaisePropertyChanged(() => RecalculateVac);
            }
        }

        public bool RecalculateVacVisible => backOfficeParametersService.GetMovementsParameters().DisplayRecalculateVac && (AppMvt.MovementType == AppMovementType.Output);

        public string StorageLocationName => currentStorageLocation?.Name ?? string.Empty;

        public string StorageUnitName => currentUnit?.Name ?? string.Empty;

        public string StoreName => currentStore?.Name ?? string.Empty;

        public bool StoreVisible
        {
            get
            {
                // The store row is hidden when the control is configured invisible for this
                // movement's body, or when only one store exists, since that store is then taken
                // without asking.
                var controlInfo = NewControlService.GetControlInfoForBody(ControlIdentifier.AppMovementStoreId, AppMvt.BodyId);
                return controlInfo.Visible && !MovementService.HasSingleStore;
            }
        }

        public string DateMovementLabel => transService.GetLabel(Label.DateMovement);

        public string DateMovementName
        {
            get
            {
                // Falls back to today's date when no creation time is set; DateTimeOffset.MinValue
                // marks "not set". TimeMovementName shows an empty string in the same case.
                var result = cultureAndGlobalizationService.DisplayDate(DateTimeOffset.UtcNow);

                if (AppMvt != null && !AppMvt.CreationDateTime.Equals(DateTimeOffset.MinValue))
                    result = cultureAndGlobalizationService.DisplayDate(AppMvt.CreationDateTime);

                return result;
            }
        }

        public string DescriptionLabel
        {
            get
            {
                // Return-to-stock movements ask for a reference. Every other type asks why the
                // part was picked.
                switch (AppMvt.MovementType)
                {
                    case AppMovementType.InputReturnStock:
                        return transService.GetLabel(Label.Reference);
                    default:
                        return transService.GetLabel(Label.WhyPartPicked);
                }
            }
        }

        public string PartLabel => transService.GetLabel(Label.Part);

        public string PriceLabel => transService.GetLabel(Label.Price);

        /// <summary>
        /// Transfers and outputs use the plain quantity label. Every other movement type is
        /// labelled as a replenishment quantity.
        /// </summary>
        public string QuantityLabel => (AppMvt.MovementType == AppMovementType.Transfert || AppMvt.MovementType == AppMovementType.Output)
                                     ? transService.GetLabel(Label.Quantity)
                                     : transService.GetLabel(Label.ReplenQuantity);

        public string RecalculateVacLabel => transService.GetLabel(Label.RecalculateVac);

        public string StorageLocationLabel => transService.GetLabel(Label.StorageLocation);

        public string StorageUnitLabel => transService.GetLabel(Label.StorageUnit);

        public string StoreLabel => transService.GetLabel(Label.Store);

        public string TimeMovementName
        {
            get
            {
                var result = string.Empty;

                if (AppMvt != null && !AppMvt.CreationDateTime.Equals(DateTimeOffset.MinValue))
                    result = cultureAndGlobalizationService.DisplayTime(AppMvt.CreationDateTime);

                return result;
            }
        }

        public override string ViewTitle => transService.GetLabel(Label.AppMovements).ToUpper();

        /// <summary>
        /// Each command is built on first access and cached in its field, so bindings always
        /// receive the same instance.
        /// </summary>
        public IMvxCommand AddQuantityCommand => addQuantityCommand ?? (addQuantityCommand = new MvxCommand(AddQuantity));

        /// <summary>
        /// Toggling goes through the RecalculateVac property so the change notification is raised.
        /// </summary>
        public IMvxCommand CheckCommand => checkCommand = checkCommand ?? new MvxCommand(() => RecalculateVac = !RecalculateVac);

        public IMvxCommand ClearPartCommand => clearPartCommand ?? (clearPartCommand = new MvxCommand(ClearPart));

        public IMvxCommand ClearStoreCommand => clearStoreCommand ?? (clearStoreCommand = new MvxCommand(ClearStore));

        public IMvxCommand ClearTimeCommand => clearTimeCommand = clearTimeCommand ?? new MvxCommand(ClearStartTime);

        public IMvxAsyncCommand InputPriceCommand => inputPriceCommand ?? (inputPriceCommand = new MvxAsyncCommand(InputPrice));

        public IMvxAsyncCommand InputQuantityCommand => inputQuantityCommand ?? (inputQuantityCommand = new MvxAsyncCommand(InputQuantity));

        public IMvxCommand RemoveQuantityCommand => removeQuantityCommand ?? (removeQuantityCommand = new MvxCommand(RemoveQuantity));

        public IMvxAsyncCommand SelectPartCommand => selectPartCommand ?? (selectPartCommand = new MvxAsyncCommand(SelectPart));

        public IMvxAsyncCommand SelectStoreCommand => selectStoreCommand ?? (selectStoreCommand = new MvxAsyncCommand(SelectStore));

        public IMvxCommand SetDateMovementCommand => setDateMovementCommand ?? (setDateMovementCommand = new MvxAsyncCommand(SetDateMovement));

        public IMvxAsyncCommand SetTimeMovementCommand => setTimeMovementCommand ?? (setTimeMovementCommand = new MvxAsyncCommand(SetTimeMovement));

        /// <summary>
        /// part must not be null, since its Id is read. It stores the part, then refreshes the
        /// bound part properties, then reloads stock info. Stock info depends on both part and
        /// store, so it runs last.
        /// </summary>
        public async Task RefreshPart(BackOfficePart part)
        {
            currentPart = part;
            AppMvt.PartId = part.Id;

            await RaisePropertyChanged(() => PartName);
            await RaisePropertyChanged(() => PartRequired);

            RaisePartChange();
            UpdateStockInfo();
        }

        /// <summary>
        /// store must not be null. Like RefreshPart, it records the id on the movement and then
        /// recomputes location, unit and price for the new store.
        /// </summary>
        public async Task RefreshStore(BackOfficeStore store)
        {
            currentStore = store;
            AppMvt.StoreId = store.Id;

            await RaisePropertyChanged(() => StoreName);
            await RaisePropertyChanged(() => StoreRequired);
            UpdateStockInfo();
        }

        /// <summary>
        /// Adds 1 but never goes past maxQuantity. With a limit of 100, 98 becomes 99, 99.5 becomes
        /// 100 rather than 100.5, and 100 stays 100 with no notifications raised.
        /// </summary>
        private void AddQuantity()
        {
            var refresh = false;

            if (AppMvt.Quantity + 1 < maxQuantity)
            {
                AppMvt.Quantity += 1;
                refresh = true;
            }
            else if (AppMvt.Quantity < maxQuantity)
            {
                AppMvt.Quantity = maxQuantity;
                refresh = true;
            }

            if (refresh)
            {
                RaisePropertyChanged(() => Quantity);
                RaisePropertyChanged(() => QuantityName);
                RaisePropertyChanged(() => QuantityRequired);

                ParentNeedUpdate();
            }
        }

        /// <summary>
        /// Resets both the object and the stored id, then clears the stock-derived values by
        /// running UpdateStockInfo with no part.
        /// </summary>
        private void ClearPart()
        {
            currentPart = null;
            AppMvt.PartId = string.Empty;

            RaisePropertyChanged(() => PartName);
            RaisePropertyChanged(() => PartRequired);

            RaisePartChange();
            UpdateStockInfo();
        }

        /// <summary>
        /// Sets MinValue, which the display properties read as "no time set": the date falls back
        /// to today and the time shows empty.
        /// </summary>
        private void ClearStartTime()
        {
            if (AppMvt != null)
            {
                AppMvt.CreationDateTime = DateTimeOffset.MinValue;
                RaisePropertyChanged(() => DateMovementName);
                RaisePropertyChanged(() => TimeMovementName);
            }
        }

        private void ClearStore()
        {
            currentStore = null;
            AppMvt.StoreId = string.Empty;

            RaisePropertyChanged(() => StoreName);
            RaisePropertyChanged(() => StoreRequired);
            UpdateStockInfo();
        }

        /// <summary>
        /// The dialog is told to refuse empty and negative input, and the value is still checked
        /// for a negative sign here. A null result means nothing was entered and leaves the price
        /// unchanged. A TaskCanceledException from the dialog is swallowed, so dismissing it has no
        /// effect.
        /// </summary>
        private async Task InputPrice()
        {
            try
            {
                var priceNull = await messDial.AskDecimalAsync(transService.GetLabel(Label.Price), transService.GetLabel(Label.Information), transService.GetLabel(Label.Cancel),
                                                                            new AskDecimalParameters { AllowEmpty = false, AllowNegative = false });
                if (priceNull != null)
                {
                    var price = priceNull.Value;
                    if (price < 0)
                    {
                        messDial.SendMessage(string.Format(CultureInfo.CurrentCulture, transService.GetLabel(Label.QuantityNeedToBeUpOrEqualTo), transService.GetLabel(Label.Price), 0));
                        return;
                    }

                    AppMvt.Price = price;

                    await RaisePropertyChanged(() => PriceName);

                    ParentNeedUpdate();
                }
            }
            catch (TaskCanceledException)
            {
            }
        }

        /// <summary>
        /// The value is accepted only from 0 up to maxQuantity inclusive. Values outside that range
        /// show a message and leave the quantity unchanged. Zero is accepted here, but
        /// QuantityRequired still flags it for every movement type except InputReturnStock.
        /// </summary>
        private async Task InputQuantity()
        {
            try
            {
                var quantityNull = await messDial.AskDecimalAsync(transService.GetLabel(Label.PartQuantity), transService.GetLabel(Label.Information), transService.GetLabel(Label.Cancel),
                                                                            new AskDecimalParameters { AllowEmpty = false, AllowNegative = false });
                if (quantityNull != null)
                {
                    var quantity = quantityNull.Value;
                    if (quantity < 0)
                    {
                        messDial.SendMessage(string.Format(CultureInfo.CurrentCulture, transService.GetLabel(Label.QuantityNeedToBeUpOrEqualTo), transService.GetLabel(Label.Quantity), 0));
                        return;
                    }
                    if (quantity > maxQuantity)
                    {
                        messDial.SendMessage(string.Format(CultureInfo.CurrentCulture, transService.GetLabel(Label.QuantityExceedLimit), transService.GetLabel(Label.Quantity), maxQuantity));
                        return;
                    }

                    AppMvt.Quantity = quantity;

                    await RaisePropertyChanged(() => Quantity);
                    await RaisePropertyChanged(() => QuantityName);
                    await RaisePropertyChanged(() => QuantityRequired);

                    ParentNeedUpdate();
                }
            }
            catch (TaskCanceledException)
            {
            }
        }

        /// <summary>
        /// A DateTime.MinValue result from the dialog is ignored, which keeps the current value.
        /// The UTC value is converted through the culture service before it is stored.
        /// </summary>
        private void OnDateEdited(DateTime utcDateTime)
        {
            if (AppMvt != null && !utcDateTime.Equals(DateTime.MinValue))
            {
                var creationDateTime = cultureAndGlobalizationService.FromUtcAndLocalTimezone(utcDateTime);
                AppMvt.CreationDateTime = creationDateTime;
                RaisePropertyChanged(() => DateMovementName);
                RaisePropertyChanged(() => TimeMovementName);
            }
        }

        /// <summary>
        /// Stores a new creation time the same way OnDateEdited does. Both handlers replace the
        /// whole CreationDateTime with the value the dialog returned.
        /// </summary>
        private void OnTimeEdited(DateTime utcDateTime)
        {
            if (AppMvt != null && !utcDateTime.Equals(DateTime.MinValue))
            {
                var creationDateTime = cultureAndGlobalizationService.FromUtcAndLocalTimezone(utcDateTime);
                AppMvt.CreationDateTime = creationDateTime;
                RaisePropertyChanged(() => DateMovementName);
                RaisePropertyChanged(() => TimeMovementName);
            }
        }

        /// <summary>
        /// Notifies every part-related binding and Required, because choosing or clearing a part
        /// changes PartRequired.
        /// </summary>
        private void RaisePartChange()
        {
            RaisePropertyChanged(() => PartFullText);
            RaisePropertyChanged(() => PartName);
            RaisePropertyChanged(() => PartSelected);
            RaisePropertyChanged(() => Required);

            ParentNeedUpdate();
        }

        /// <summary>
        /// Subtracts 1 but never drops below 0. For example, 3 becomes 2, 0.4 becomes 0, and 0
        /// stays 0 with no notifications.
        /// </summary>
        private void RemoveQuantity()
        {
            var refresh = false;
            if (AppMvt.Quantity - 1 > 0)
            {
                AppMvt.Quantity -= 1;
                refresh = true;
            }
            else if (AppMvt.Quantity > 0)
            {
                AppMvt.Quantity = 0;
                refresh = true;
            }
            if (refresh)
            {
                RaisePropertyChanged(() => Quantity);
                RaisePropertyChanged(() => QuantityName);
                RaisePropertyChanged(() => QuantityRequired);

                ParentNeedUpdate();
            }
        }

        private async Task SelectPart()
        {
            // The part search is narrowed to the bodies allowed for the current store, and to
            // stock-managed parts when the parameter asks for that. With no store chosen, it uses
            // every body allowed for part movements.
            var partMovementParameter = backOfficeParametersService.GetPartMovementsParameters();

            IList<string> bodiesId;
            var storeId = string.Empty;
            bool? stockManagement = null;

            //Si le magasin est unique on le prend comme valeur courante
            if (MovementService.HasSingleStore)
                currentStore = MovementService.SingleStore;

            if (partMovementParameter.FilterOnStockManagement)
                stockManagement = true;

            //On filtre les sites par magasin saisi
            if (currentStore != null)
            {
                bodiesId = MovementService.GetAuthorizedBodiesFilteredByStore(currentStore);
                storeId = currentStore.Id;
            }
            else
                bodiesId = MovementService.BodiesIdForPartMovement;

            // With no allowed body, a message is shown and the search screen is not opened.
            if (bodiesId == null || !bodiesId.Any())
            {
                messDial.SendMessage(transService.GetLabel(Label.AllBodiesForDocumentTypeHaveNoStock));
                return;
            }

            try
            {
                // Waits for the search screen to return. A null result or null item means nothing
                // was chosen, and the current part is kept.
                var partResult =
                    await navigationService
                            .Navigate<PartSearchViewModel, PartSearchViewModelParameters, ItemSearchViewModelResult<BackOfficePart>>(new PartSearchViewModelParameters
                            {
                                BodyIds = bodiesId,
                                IsVerifyItemExist = true,
                                ItemWithChilds = true,
                                StoreId = storeId,
                                StockManagement = stockManagement
                            });

                if (partResult?.Item != null)
                {
                    var part = partResult.Item;

                    await RefreshPart(part);
                }
            }
            catch (TaskCanceledException)
            {
            }
        }

        private async Task SelectStore()
        {
            var partMovementParameter = backOfficeParametersService.GetPartMovementsParameters();

            var partId = string.Empty;
            IList<string> bodiesId;
            bool? stockManagement = null;
            //Si la piece à déjà été saisie on filtre sur la piece pour les magasin
            if (currentPart != null)
            {
                bodiesId = MovementService.GetAuthorizedBodiesFilteredByPart(currentPart);

                if (partMovementParameter.FilterOnStockManagement)
                {
                    partId = currentPart.Id;
                    stockManagement = true;
                }
            }
            else
                bodiesId = MovementService.BodiesIdForPartMovement;

            if (bodiesId == null || !bodiesId.Any())
            {
                messDial.SendMessage(transService.GetLabel(Label.AllBodiesForDocumentTypeHaveNoStock));
                return;
            }
            try
            {
                var retStore =
                    await navigationService
                            .Navigate<StoreSearchViewModel, StoreSearchViewModelParameters, ItemSearchViewModelResult<BackOfficeStore>>(new StoreSearchViewModelParameters
                            {
                                BodyIds = bodiesId,
                                IsVerifyItemExist = true,
                                ItemWithChilds = true,
                                PartId = partId,
                                StockManagement = stockManagement
                            });
                if (retStore?.Item != null)
                {
                    await RefreshStore(retStore.Item);
                }
            }
            catch (TaskCanceledException)
            {
            }
        }

        private async Task SetDateMovement()
        {
            // The dialog opens on the current creation time when one is set, and on the current
            // UTC time otherwise. SetTimeMovement follows the same rule.
            if (AppMvt != null && !AppMvt.CreationDateTime.Equals(DateTimeOffset.MinValue))
                OnDateEdited(await messDial.AskDateAsync(AppMvt.CreationDateTime.UtcDateTime, transService.GetLabel(Label.AppMovement), transService.GetLabel(Label.Cancel)));
            else
                OnDateEdited(await messDial.AskDateAsync(DateTime.UtcNow, transService.GetLabel(Label.AppMovement), transService.GetLabel(Label.Cancel)));
        }

        private async Task SetTimeMovement()
        {
            if (AppMvt != null && !AppMvt.CreationDateTime.Equals(DateTimeOffset.MinValue))
                OnTimeEdited(await messDial.AskTimeAsync(AppMvt.CreationDateTime.UtcDateTime, transService.GetLabel(Label.AppMovement), transService.GetLabel(Label.Cancel)));
            else
                OnTimeEdited(await messDial.AskTimeAsync(DateTime.UtcNow, transService.GetLabel(Label.AppMovement), transService.GetLabel(Label.Cancel)));
        }

        /// <summary>
        /// Looks up location, price and unit for the current part and store pair. Both may be null,
        /// e.g. right after ClearPart or ClearStore. The price is always overwritten here, so a
        /// price typed in InputPrice is replaced whenever the part or store changes.
        /// </summary>
        private void UpdateStockInfo()
        {
            currentStorageLocation = MovementService.GetLocationForPartStock(currentPart, currentStore?.Id);
            AppMvt.Price = MovementService.GetVacForPartStock(currentPart, currentStore?.Id);
            currentUnit = MovementService.GetUnitForPartStock(currentPart, currentStore?.Id);

            RaisePropertyChanged(() => StorageLocationName);
            RaisePropertyChanged(() => QuantityName);
            RaisePropertyChanged(() => PriceName);

            ParentNeedUpdate();
        }

        /// <summary>
        /// A part is required only while none is chosen and the control is configured as mandatory.
        /// StoreRequired applies the same rule to the store.
        /// </summary>
        public bool PartRequired => currentPart == null && NewControlService.IsRequired(ControlIdentifier.AppMovementPart);

        /// <summary>
        /// Return-to-stock movements accept zero and flag only negatives. Every other type needs a
        /// positive amount, e.g. a quantity of 0 is flagged for an Output but not for an
        /// InputReturnStock.
        /// </summary>
        public bool QuantityRequired => AppMvt.MovementType == AppMovementType.InputReturnStock ? AppMvt.Quantity < 0 : AppMvt.Quantity <= 0;

        /// <summary>
        /// The page is incomplete if any of the three checks holds. RaisePartChange notifies this
        /// property; the store and quantity paths raise only their own flags.
        /// </summary>
        public override bool Required => StoreRequired || PartRequired || QuantityRequired;

        public bool StoreRequired => currentStore == null && NewControlService.IsRequired(ControlIdentifier.AppMovementStoreId);
    }
}
