/*
 * Prepares, checks and submits part stock movements for the mobile client. LoadAsync must run
 * before the other members give useful results: it caches storage locations, units and work types
 * from the local database. It also works out which bodies the user may move parts for, the
 * principal body, the single-store flag and store, and the default currency. The lookup methods
 * read only these cached values. A movement goes through CreateMovement, then ValidateMovement,
 * which picks its body through ChooseBody, then SendMovement, which posts it to the back office
 * and reports the outcome.
 */
using DMA.Common.Enums;
using DMA.Common.Errors;
using DMA.Common.Format;
using DMA.Common.Models;
using CyveRo.Mobile.Core.Exceptions;
using CyveRo.Mobile.Core.Helpers;
using CyveRo.Mobile.Core.Interfaces;
using CyveRo.Mobile.Core.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace CyveRo.Mobile.Core.Sal
{
    public class MovementService : IMovementService
    {
        private readonly IBackOfficeParametersService backOfficeParametersService;
        private readonly IBackOfficeComFactory boComFact;
        private readonly ICultureAndGlobalizationService cultureAndGlobalizationService;
        private readonly IDBService dbService;
        private readonly ILogsService logsService;
        private readonly IMessageDialog messageDialog;
        private readonly IStoreService storeService;
        private readonly ITranslationsService translationsService;

        /// <summary>
        /// Replaced by LoadAsync. ValidateMovement reads the parameters service again rather than
        /// this field.
        /// </summary>
        private PartMovementsParameters partMovementsParameters = new PartMovementsParameters();

        /// <summary>
        /// Empty until LoadAsync fills it. GetLocationForPartStock returns null for any id not
        /// found here.
        /// </summary>
        private List<BackOfficeStorageLocation> storageLocations = new List<BackOfficeStorageLocation>();

        /// <summary>
        /// Holds every work type after the database read, then only those linked to an authorized
        /// body once LoadAsync finishes.
        /// </summary>
        private List<WorkType> types = new List<WorkType>();

        private List<BackOfficeUnit> units = new List<BackOfficeUnit>();

        /// <summary>
        /// Stays empty until LoadAsync runs. While it is empty, ChooseBody and both
        /// GetAuthorizedBodies methods return empty results.
        /// </summary>
        public IList<string> BodiesIdForPartMovement { get; private set; } = new List<string>();

        public string PrincipalBodyId { get; private set; } = string.Empty;

        public MovementService(IDBService dbService, ICultureAndGlobalizationService cultureAndGlobalizationService, IBackOfficeComFactory boComFact, ILogsService logsService, ITranslationsService translationsService, IMessageDialog messageDialog, IStoreService storeService,
            IBackOfficeParametersService backOfficeParametersService)
        {
            this.dbService = dbService;
            this.cultureAndGlobalizationService = cultureAndGlobalizationService;
            this.boComFact = boComFact;
            this.logsService = logsService;
            this.translationsService = translationsService;
            this.messageDialog = messageDialog;
            this.storeService = storeService;
            this.backOfficeParametersService = backOfficeParametersService;
        }

        /// <summary>
        /// Null until LoadAsync runs; afterwards it is the stored currency value or an empty
        /// string.
        /// </summary>
        public string DefaultCurrency { get; private set; } = null!;

        public bool HasSingleStore { get; private set; } = false;

        /// <summary>
        /// Set by LoadAsync whatever the store count, but CreateMovement only uses it when
        /// HasSingleStore is true.
        /// </summary>
        public BackOfficeStore SingleStore { get; private set; } = null!;

        public List<WorkType> Types => types ?? new List<WorkType>();

        /// <summary>
        /// Returns an authorized body that both the part and the store belong to, preferring the
        /// principal body. Intersect keeps the order of BodiesIdForPartMovement and drops
        /// duplicates. For example, with authorized [A,B,C], store bodies [C,B] and part bodies
        /// [B,C], the candidates are [B,C]. That gives C if C is principal, otherwise B. An empty
        /// string means no shared body.
        /// </summary>
        public string ChooseBody(BackOfficePart part, BackOfficeStore store)
        {
            if (part?.Bodies == null || !part.Bodies.Any())
                return string.Empty;
            else if (store?.Bodies == null || !store.Bodies.Any())
                return string.Empty;
            else if (BodiesIdForPartMovement == null || !BodiesIdForPartMovement.Any())
                return string.Empty;
            var bodyIds = BodiesIdForPartMovement.Intersect(store.Bodies.Select(x => x.RefBody)).Intersect(part.Bodies.Select(x => x.RefBody)).ToList();
            if (!bodyIds.Any())
                return string.Empty;
            else if (bodyIds.Contains(PrincipalBodyId))
                return PrincipalBodyId;
            else
                return bodyIds.First();
        }

        /// <summary>
        /// Builds an unsent movement with a fresh GUID, zero quantity and empty ids, stamped with
        /// the current time from the globalization service.
        /// </summary>
        public AppMovement CreateMovement(AppMovementType appMovementType)
        {
            AppMovement appMovement = new AppMovement()
            {
                Id = Guid.NewGuid().ToString(),
                MovementType = appMovementType,
                HasSyncError = false,
                SyncWanted = false,
                IsSended = false,
                PartId = string.Empty,
                StoreId = string.Empty,
                BodyId = string.Empty,
                StorageLocationId = string.Empty,
                Quantity = 0,
                CreationDateTime = cultureAndGlobalizationService.GetDateTimeOffsetNow()
            };
            // StoreId is pre-filled only when exactly one store is visible; otherwise the caller
            // must set it.
            if (HasSingleStore && SingleStore != null)
                appMovement.StoreId = SingleStore.Id;
            return appMovement;
        }

        /// <summary>
        /// Authorized body ids the part belongs to, in authorized-list order with duplicates
        /// removed; empty when either side is null or empty.
        /// </summary>
        public IList<string> GetAuthorizedBodiesFilteredByPart(BackOfficePart part)
        {
            if (part?.Bodies == null || !part.Bodies.Any())
                return new List<string>();
            else if (BodiesIdForPartMovement == null || !BodiesIdForPartMovement.Any())
                return new List<string>();
            var bodyIds = BodiesIdForPartMovement.Intersect(part.Bodies.Select(x => x.RefBody)).ToList();
            return bodyIds;
        }

        /// <summary>
        /// Same as the part filter but against the store's bodies; ValidateStore relies on it.
        /// </summary>
        public IList<string> GetAuthorizedBodiesFilteredByStore(BackOfficeStore store)
        {
            if (store?.Bodies == null || !store.Bodies.Any())
                return new List<string>();
            else if (BodiesIdForPartMovement == null || !BodiesIdForPartMovement.Any())
                return new List<string>();
            var bodyIds = BodiesIdForPartMovement.Intersect(store.Bodies.Select(x => x.RefBody)).ToList();
            return bodyIds;
        }

        /// <summary>
        /// Uses the first stock row for the store. It returns null when there is no row, the row
        /// has no location id, or the location is not in the cached list.
        /// </summary>
        public BackOfficeStorageLocation GetLocationForPartStock(BackOfficePart part, string storeId)
        {
            if (part?.PartStocks == null || storageLocations == null || string.IsNullOrEmpty(storeId))
                return null;
            var storageLocationId = part.PartStocks.FirstOrDefault(x => x.StoreId == storeId)?.StorageLocationId ?? string.Empty;
            if (!string.IsNullOrEmpty(storageLocationId))
                return storageLocations.FirstOrDefault(x => x.Id == storageLocationId);
            return null;
        }

        /// <summary>
        /// Picks the store to move a given part from for one body. It combines stock-managed stores
        /// holding the part with the body's default store.
        /// </summary>
        public async Task<BackOfficeStore> GetStoreFromSelectedPart(string partId, string bodyId)
        {
            var storeIdsWithStockManagement = await storeService.GetStoreLightWhere(search: string.Empty, bodyIds: new List<string> { bodyId }, stockManagement: true, partId: partId);
            var mainStore = await storeService.GetDefaultStore(bodyId);
            var mainStoreId = mainStore?.Id;

            var selectedStoreId = mainStoreId;
            // The default store is overridden only when stock-managed stores exist and the default
            // is missing or not among them. With exactly one such store that store is used. With
            // two or more the choice is ambiguous and null is returned. If the list is empty, the
            // default store id stays, even without stock management.
            if (storeIdsWithStockManagement.Count > 0 && (mainStore == null || storeIdsWithStockManagement.Count(o => o.Id.Equals(mainStoreId)) == 0))
            {
                if (storeIdsWithStockManagement.Count == 1)
                    selectedStoreId = storeIdsWithStockManagement.First().Id;
                else if (storeIdsWithStockManagement.Count > 1)
                    selectedStoreId = string.Empty;
            }

            if (string.IsNullOrEmpty(selectedStoreId))
                return null;
            // Reuses the already loaded default store instead of fetching it again.
            var selectedStore = selectedStoreId.Equals(mainStore?.Id) ? mainStore : await storeService.GetStoreWithChilds(selectedStoreId);
            return selectedStore;
        }

        /// <summary>
        /// Prefers the unit on the part's stock row for the store. It falls back to the part's own
        /// unit and returns null when neither id matches a cached unit.
        /// </summary>
        public BackOfficeUnit GetUnitForPartStock(BackOfficePart part, string storeId)
        {
            if (part == null || units == null)
                return null;
            string unitId = string.Empty;
            if (part.PartStocks != null && !string.IsNullOrEmpty(storeId))
                unitId = part.PartStocks.FirstOrDefault(x => x.StoreId == storeId)?.UnitId ?? string.Empty;
            if (string.IsNullOrEmpty(unitId))
                unitId = part.UnitId ?? string.Empty;
            if (!string.IsNullOrEmpty(unitId))
                return units.FirstOrDefault(x => x.Id == unitId);
            return null;
        }

        /// <summary>
        /// Value of the first stock row for the store, or 0 when there is no row or an argument is
        /// missing.
        /// </summary>
        public decimal GetVacForPartStock(BackOfficePart part, string storeId)
        {
            if (part?.PartStocks == null || storageLocations == null || string.IsNullOrEmpty(storeId))
                return 0;
            decimal res = part.PartStocks.FirstOrDefault(x => x.StoreId == storeId)?.Vac ?? 0;
            return res;
        }

        /// <summary>
        /// Fills all cached state. Callers should await it before creating or validating movements.
        /// </summary>
        public async Task LoadAsync()
        {
            partMovementsParameters = backOfficeParametersService.GetPartMovementsParameters();

            storageLocations = await dbService.GetItemsAsync<BackOfficeStorageLocation>();
            units = await dbService.GetItemsAsync<BackOfficeUnit>();
            // Loaded unfiltered here; trimmed below once the authorized bodies are known.
            types = await dbService.GetItemsAsync<WorkType>();

            string documentCode = RightDocumentCode.Part.GetBackOfficeCode();
            List<string> documentTypes = new List<string>
                {
                    RightDocumentTypes.None.GetBackOfficeCode(),
                    RightDocumentTypes.Execution.GetBackOfficeCode(),
                    RightDocumentTypes.Query.GetBackOfficeCode()
                };

            // With per-body rights, a body is authorized when its Part right document has one of
            // the three listed values. Otherwise every stored body is authorized.
            if (partMovementsParameters.PartMovementRightPerBody)
            {
                var documentItems = await dbService.GetItemsWhereAsync<BodyRightDocument>(x => x.DocumentName == documentCode && documentTypes.Contains(x.Value));
                BodiesIdForPartMovement = documentItems.Select(x => x.BodyId).ToList();
            }
            else
            {
                var bodies = await dbService.GetItemsAsync<Body>();
                BodiesIdForPartMovement = bodies.Select(x => x.Id).ToList();
            }

            // Empty string when no body is flagged principal, so ChooseBody then falls back to the
            // first shared body.
            var principalBody = await dbService.GetItemWhereAsync<Body>(x => x.Principal);
            PrincipalBodyId = principalBody?.Id ?? string.Empty;

            // A single store visible through the authorized bodies marks HasSingleStore.
            // SingleStore is the default or last used store, which CreateMovement pre-fills when
            // HasSingleStore is set.
            var storeIds = (await storeService.GetStoreLightWhere(string.Empty, BodiesIdForPartMovement)).Select(x => x.Id).ToList();
            HasSingleStore = storeIds.Count == 1;
            SingleStore = await storeService.GetDefaultOrLastUsedStore(BodiesIdForPartMovement);

            // Must run after BodiesIdForPartMovement is set. It keeps only work types linked to at
            // least one authorized body.
            List<BodyWorkType> bodyworktypes = await dbService.GetItemsAsync<BodyWorkType>();
            bodyworktypes = bodyworktypes.Where(bt => BodiesIdForPartMovement.Contains(bt.RefBody)).ToList();
            this.types = types.Where(t => bodyworktypes.Any(bt => bt.RefWorkType == t.Id)).ToList();

            // The currency lookup matches on value type only, without filtering by body.
            string defaultCurrencyType = DocumentFieldForDefaultValue.DefaultCurrency.ToString();
            var defaultCurrency = await dbService.GetItemWhereAsync<BodyDefaultValue>(x => x.ValueType == defaultCurrencyType);
            DefaultCurrency = defaultCurrency?.RefValue ?? string.Empty;
        }

        /// <summary>
        /// Returns false for a null movement without contacting the back office.
        /// </summary>
        public async Task<bool> SendMovement(AppMovement movement)
        {
            if (movement == null)
                return false;

            var backOfficeConfig = boComFact.GetBOComService();

            // Sends through whichever back-office service the factory returns at call time.
            ResponseEnvelope<AppMovementResponseResult>? sendResult = await backOfficeConfig.SendItemAsync<AppMovement, ResponseEnvelope<AppMovementResponseResult>>(movement);

            // No response is treated as a network error: it is logged and then thrown, not
            // returned as false.
            if (sendResult == null)
            {
                var error = new GmSimpleError { ErrorType = GmErrorType.NetworkError, Message = translationsService.GetLabel(Label.SendProcessServiceError) };
                await logsService.AddLogAsync(error);

                throw new GMException(error);
            }

            // An envelope-level error is logged and rethrown as a GMException.
            if (sendResult.Error != null)
            {
                await logsService.AddLogAsync(sendResult.Error);

                throw new GMException(sendResult.Error);
            }

            // Business errors are all logged, but the user sees only one message. A generic text
            // is shown when there are several errors, and the error's own text when there is one.
            if (sendResult.Result.Errors != null && sendResult.Result.Errors.Any())
            {
                foreach (var error in sendResult.Result.Errors)
                    await logsService.AddLogAsync(error);

                if (sendResult.Result.Errors.Count > 1)
                    messageDialog.SendLightMessage(translationsService.GetLabel(Label.SeveralBOErrorsMessageToUser));
                else
                    messageDialog.SendLightMessage(sendResult.Result.Errors.First().Message);

                return false;
            }

            if (sendResult.Result.IsValid)
            {
                // For picking, the result depends on the quantity the back office reports.
                if (movement.MovementType == AppMovementType.Picking)
                {
                    var movementQuantity = sendResult.Result.Quantity;
                    var part = await dbService.GetPartWithChilds(movement.PartId);
                    var store = await dbService.GetStoreWithChilds(movement.StoreId);
                    // A reported quantity of 0 uses one label filled with the part and store
                    // names. Any other value uses a second label that also shows the requested and
                    // reported quantities. Both parts are fetched by id, so they must exist
                    // locally.
                    var movementLog = movementQuantity == 0 ? string.Format(translationsService.GetLabel(Label.ErrorLabelPartMovement), part.Name, store.Name) : string.Format(translationsService.GetLabel(Label.ZeroLabelPartMovement), part.Name, store.Name, movement.Quantity, movementQuantity);
                    await logsService.AddLogAsync(movementLog);
                    // The success text and line break are added only when the reported quantity is
                    // non-zero. A zero result shows the log text alone.
                    messageDialog.SendLightMessage((movementQuantity != 0 ? translationsService.GetLabel(Label.OperationSuccessMessageToUser) : string.Empty) + (movementQuantity != 0 ? StringHelper.NewLine : string.Empty) + movementLog);
                }
                else
                {
                    messageDialog.SendLightMessage(translationsService.GetLabel(Label.OperationSuccessMessageToUser));
                }

                // The last used store is recorded only after a valid response, which can affect a
                // later GetDefaultOrLastUsedStore.
                storeService.SetLastStore(movement.StoreId);
                return true;
            }
            else
            {
                // An invalid result without listed errors is reported to the user as a send
                // failure and returns false without throwing.
                var error = new GmSimpleError { ErrorType = GmErrorType.NetworkError, Message = translationsService.GetLabel(Label.SendProcessServiceError) };
                await logsService.AddLogAsync(error);
                messageDialog.SendLightMessage(error.Message);
                return false;
            }
        }

        /// <summary>
        /// Rejects a movement with no part or store, or whose part or store is not in the local
        /// database.
        /// </summary>
        public async Task<bool> ValidateMovement(AppMovement movement)
        {
            if (movement == null || string.IsNullOrEmpty(movement.PartId) || string.IsNullOrEmpty(movement.StoreId))
                return false;

            var part = await dbService.GetPartWithChilds(movement.PartId);
            if (part == null)
                return false;
            var store = await dbService.GetStoreWithChilds(movement.StoreId);
            if (store == null)
                return false;

            var bodyId = ChooseBody(part, store);
            if (string.IsNullOrEmpty(bodyId))
                return false;

            // Side effect: the chosen body is written onto the movement even if the zero-price
            // question below is later declined.
            movement.BodyId = bodyId;

            // Only receipts with a zero price may prompt the user. When AskForNullPrice is on, the
            // user's answer becomes the result.
            if (movement.MovementType == AppMovementType.Receipt && movement.Price == 0)
            {
                bool askForNullPrice = backOfficeParametersService.GetPartMovementsParameters()?.AskForNullPrice ?? false;

                if (askForNullPrice)
                {
                    bool nullPrice = await messageDialog.AskAsync(translationsService.GetLabel(Label.NullPriceMessageQuestion), translationsService.GetLabel(Label.Confirm), string.Empty, translationsService.GetLabel(Label.Ok));
                    return nullPrice;
                }
            }

            return true;
        }

        /// <summary>
        /// A store is valid when it shares at least one body with the authorized list.
        /// </summary>
        public bool ValidateStore(BackOfficeStore store)
        {
            if (store == null)
                return false;

            var authorizedBodies = GetAuthorizedBodiesFilteredByStore(store);
            return authorizedBodies != null && authorizedBodies.Any();
        }
    }
}
