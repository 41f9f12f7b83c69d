/*
 * Adapts the generic item search screen to back-office stores. Each override maps a base-class
 * hook onto an IStoreService call or a store field. CreateCell turns a store into a list row. The
 * GetItem methods fetch a store by id or by code. GetObjectIds runs the filtered search using the
 * PartId and StockManagement values carried by StoreSearchViewModelParameters. The view hides the
 * QR-code button and the progress bar, and takes its title from a translated label.
 */
using CyveRo.Mobile.Core.Interfaces;
using CyveRo.Mobile.Core.Models;
using CyveRo.Mobile.Core.ViewModels.Common;
using CyveRo.Mobile.Core.ViewModels.Parts;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CyveRo.Mobile.Core.ViewModels.Store
{
    public class StoreSearchViewModel : ItemSearchViewModel<BackOfficeStore, ItemCell, StoreSearchViewModelParameters>
    {
        private readonly IStoreService storeService;

        public StoreSearchViewModel(ICheckAuthService checkAuthService,
            IProgressView progressView,
            IMessageDialog messDial,
            ITranslationsService transService,
            IBackOfficeConfigService backOfficeConfigService,
            IMvxNavigationService navigationService,
            IMvxLogProvider mvxLogProvider,
            IFlashQRCodeService flashQRCodeService,
            ICultureAndGlobalizationService cultureAndGlobalizationService,
            IStoreService storeService,
            INewControlService newControlService)
            : base(checkAuthService, progressView, messDial, transService, backOfficeConfigService, navigationService, mvxLogProvider, flashQRCodeService, cultureAndGlobalizationService, newControlService)
        {
            this.storeService = storeService;
        }

        public override bool QRCodeButtonVisible => false;

        public override string ViewTitle => TranslationsService.GetLabel(DMA.Common.Enums.Label.STOCK_SEARCH_HEADER);

        public override bool IsProgressBarVisible => false;

        /// <summary>
        /// The row shows the store Code as its Code and the store Name as its Designation.
        /// </summary>
        protected override ItemCell CreateCell(BackOfficeStore item) => new ItemCell()
        {
            Id = item.Id,
            Code = item.Code,
            Designation = item.Name
        };

        /// <summary>
        /// Builds a placeholder result flagged IsFake whose store has only Name set, to the typed
        /// code; its Id and Code stay unset.
        /// </summary>
        protected override ItemSearchViewModelResult<BackOfficeStore> CreateEmptyWithCode(string code)
            => new ItemSearchViewModelResult<BackOfficeStore>()
            {
                IsFake = true,
                Item = new BackOfficeStore
                {
                    Name = code
                }
            };

        protected override async Task<BackOfficeStore> GetItemLight(string id)
        {
            var store = await storeService.GetStoreLight(id);

            return store;
        }

        protected override async Task<BackOfficeStore> GetItemLightByCode(string code, StoreSearchViewModelParameters parameters = null)
        {
            // A null parameters object or a null RefBody becomes an empty string, so the service
            // always receives a non-null reference body.
            var store = await storeService.GetStoreLightByCode(code, parameters?.RefBody ?? string.Empty);
            return store;
        }

        protected override string GetItemName(BackOfficeStore item) => item.Name;

        protected override async Task<BackOfficeStore> GetItemWithChilds(string id)
        {
            var store = await storeService.GetStoreWithChilds(id);
            return store;
        }

        /// <summary>
        /// parameters must be non-null here, because BodyIds, StockManagement and PartId are read
        /// from it directly and passed in that order to GetStoreLightWhere after the search text.
        /// </summary>
        protected override async Task<IList<ObjectId>> GetObjectIds(string searchText, StoreSearchViewModelParameters parameters)
        {
            var stores = await storeService.GetStoreLightWhere(searchText,
                parameters.BodyIds,
                parameters.StockManagement,
                parameters.PartId);
            return stores;
        }
    }
    /// <summary>
    /// Extends the shared search parameters with store-only filters that GetObjectIds forwards to
    /// the store query.
    /// </summary>
    public class StoreSearchViewModelParameters : ItemSearchViewModelParameters
    {
        public string PartId { get; set; }
        /// <summary>
        /// Nullable, so a caller can leave it unset; a null value reaches GetStoreLightWhere as
        /// null.
        /// </summary>
        public bool? StockManagement { get; set; }
    }
}
