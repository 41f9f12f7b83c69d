/*
 * Adapts the generic item search screen to technicians, routing each lookup to
 * ITechniciansService. The QR-code button and the progress bar are hidden. Searches can exclude a
 * list of ids through the GetObjectIds overload that takes notIn, while the other overload passes
 * null for that list. GetItemLightByCode and both GetObjectIds overloads accept a null parameters
 * object and fall back to an empty RefBody.
 */
using CyveRo.Mobile.Core.Interfaces;
using CyveRo.Mobile.Core.Models;
using CyveRo.Mobile.Core.ViewModels.Common;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CyveRo.Mobile.Core.ViewModels.Technicians
{
    public class TechnicianSearchViewModel : ItemSearchViewModel<BackOfficeTechnician, ItemCell, ItemSearchViewModelParameters>
    {
        private readonly ITechniciansService techniciansService;

        public TechnicianSearchViewModel(ICheckAuthService checkAuthService,
            IProgressView progressView,
            IMessageDialog messDial,
            ITranslationsService transService,
            IBackOfficeConfigService backOfficeConfigService,
            IMvxNavigationService navigationService,
            IMvxLogProvider mvxLogProvider,
            IFlashQRCodeService flashQRCodeService,
            ICultureAndGlobalizationService cultureAndGlobalizationService,
            ITechniciansService techniciansService,
            INewControlService newControlService)
            : base(checkAuthService, progressView, messDial, transService, backOfficeConfigService, navigationService, mvxLogProvider, flashQRCodeService, cultureAndGlobalizationService, newControlService)
        {
            this.techniciansService = techniciansService;
        }

        public override bool QRCodeButtonVisible => false;

        public override string ViewTitle => TranslationsService.GetLabel(DMA.Common.Enums.Label.TECHNICIAN_SEARCH_HEADER);

        public override bool IsProgressBarVisible => false;

        /// <summary>
        /// The row uses LastName as its Code and FirstName as its Designation.
        /// </summary>
        protected override ItemCell CreateCell(BackOfficeTechnician item) => new ItemCell()
        {
            Id = item.Id,
            Code = item.LastName,
            Designation = item.FirstName
        };

        protected override async Task<BackOfficeTechnician> GetItemLight(string id)
        {
            var technician = await techniciansService.GetTechnicianLight(id);

            return technician;
        }

        protected override async Task<BackOfficeTechnician> GetItemLightByCode(string code, ItemSearchViewModelParameters parameters = null)
        {
            // A null parameters object or a null RefBody becomes an empty string before the
            // service call.
            var technician = await techniciansService.GetTechnicianLightByCode(code, parameters?.RefBody ?? string.Empty);
            return technician;
        }

        protected override async Task<IList<ObjectId>> GetObjectIds(string searchText, ItemSearchViewModelParameters parameters)
        {
            // A null argument is replaced by a default instance, and its RefBody then falls back
            // to an empty string through the ?? below.
            ItemSearchViewModelParameters param = parameters ?? new ItemSearchViewModelParameters();
            // Passes null for the exclusion list that the notIn overload supplies.
            var technicians = await techniciansService.GetTechniciansLightWhere(searchText, param?.RefBody ?? string.Empty, null);


            return technicians;
        }

        /// <summary>
        /// Returns the service task without awaiting it, and forwards notIn unchanged as the
        /// exclusion list.
        /// </summary>
        protected override Task<IList<ObjectId>> GetObjectIds(string searchText, ItemSearchViewModelParameters parameters, List<string> notIn)
        {
            ItemSearchViewModelParameters param = parameters ?? new ItemSearchViewModelParameters();
            var technicianIds = techniciansService.GetTechniciansLightWhere(searchText, param?.RefBody ?? string.Empty, notIn);

            return technicianIds;
        }
    }
}
