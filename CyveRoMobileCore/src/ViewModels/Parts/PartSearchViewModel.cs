/*
 * Part picker built on ItemSearchViewModel. The base runs the search flow, and this class turns
 * search text into part ids through IPartService. It fetches single parts by id, by code, or with
 * their children, and maps each part to an ItemCell whose designation is the part name. Code
 * lookups and text searches both filter by the body ids, stock-management flag and store id taken
 * from the parameters. The view title is the translated Part label.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using CyveRo.Mobile.Core.Interfaces;
using CyveRo.Mobile.Core.Models;
using CyveRo.Mobile.Core.ViewModels.Common;
using DMA.Common.Enums;
using MvvmCross.Logging;
using MvvmCross.Navigation;

namespace CyveRo.Mobile.Core.ViewModels.Parts
{
    public class PartSearchViewModel : ItemSearchViewModel<BackOfficePart, ItemCell, PartSearchViewModelParameters>
    {
        private readonly IDeviceInfo deviceInfo;
        private readonly IPartService partService;

        public PartSearchViewModel(ICheckAuthService checkAuthService, IProgressView progressView, IMessageDialog messDial, ITranslationsService transService, 
            IBackOfficeConfigService backOfficeConfigService, IMvxNavigationService navigationService, IMvxLogProvider mvxLogProvider, 
            IFlashQRCodeService flashQRCodeService, ICultureAndGlobalizationService cultureAndGlobalizationService, IPartService partService, INewControlService newControlService,
            IDeviceInfo deviceInfo)
            : base(checkAuthService, progressView, messDial, transService, backOfficeConfigService, navigationService, mvxLogProvider, flashQRCodeService,
                  cultureAndGlobalizationService, newControlService)
        {
            this.deviceInfo = deviceInfo;
            this.partService = partService;
        }

        public override bool IsProgressBarVisible => false;

        /// <summary>
        /// The QR code button is hidden on devices for which IsZebraDevice returns true.
        /// </summary>
        public override bool QRCodeButtonVisible => ! deviceInfo.IsZebraDevice();

        public override string ViewTitle
        {
            get
            {
                return (TranslationsService.GetLabel(Label.Part));
            }
        }

        protected override Label NotFoundLabel => Label.CodePartNotfound;

        /// <summary>
        /// Parts carry a Name rather than a designation. Name fills the cell's Designation slot and
        /// is also what GetItemName returns.
        /// </summary>
        protected override ItemCell CreateCell(BackOfficePart item)
        {
            return new ItemCell
            {
                Id = item.Id,
                Code = item.Code,
                Designation = item.Name
            };
        }

        /// <summary>
        /// A code that matches no part yields a part carrying only that code, flagged IsFake.
        /// </summary>
        protected override ItemSearchViewModelResult<BackOfficePart> CreateEmptyWithCode(string code)
        {
            return new ItemSearchViewModelResult<BackOfficePart>
            {
                IsFake = true,
                Item = new BackOfficePart { Code = code }
            };
        }

        protected override async Task<BackOfficePart> GetItemLight(string id)
        {
            var part = await partService.GetPartLight(id);
            return part;
        }

        protected override async Task<BackOfficePart> GetItemLightByCode(string code, PartSearchViewModelParameters parameters)
        {
            // Parameters is dereferenced without a null check, so a null parameters object throws
            // NullReferenceException here and in GetObjectIds.
            var part = await partService.GetPartLightByCode(code, parameters.BodyIds, parameters.StockManagement, parameters.StoreId);
            return part;
        }

        protected override string GetItemName(BackOfficePart item)
        {
            return item.Name;
        }

        /// <summary>
        /// Unlike GetItemLight, this asks the service for the part together with its children.
        /// </summary>
        protected override async Task<BackOfficePart> GetItemWithChilds(string id)
        {
            var part = await partService.GetPartWithChilds(id);
            return part;
        }

        protected override async Task<IList<ObjectId>> GetObjectIds(string searchText, PartSearchViewModelParameters parameters)
        {
            var parts = await partService.GetPartsLightWhere(searchText, parameters.BodyIds, parameters.StockManagement, parameters.StoreId);
            return parts;
        }
    }
}
