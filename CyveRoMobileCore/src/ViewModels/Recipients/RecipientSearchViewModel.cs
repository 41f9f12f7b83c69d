/*
 * Recipient picker built on ItemSearchViewModel with the base parameters type. Text searches and
 * code lookups go to IRecipientsService filtered by RefBody, which becomes an empty string when
 * parameters is null. The QR code button is always hidden, and the title is the translated
 * Recipient label. It overrides neither NotFoundLabel nor CreateEmptyWithCode. It also implements
 * the search overload that takes a list of ids to exclude.
 */
using System;
using System.Threading.Tasks;
using CyveRo.Mobile.Core.Interfaces;
using CyveRo.Mobile.Core.Models;
using CyveRo.Mobile.Core.ViewModels.Common;
using DMA.Common.Enums;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using DMA.Common.Models;
using System.Collections.Generic;

namespace CyveRo.Mobile.Core.ViewModels.Recipients
{
    public class RecipientSearchViewModel : ItemSearchViewModel<BackOfficeRecipient, ItemCell, ItemSearchViewModelParameters>
    {
        private readonly IRecipientsService recipientsService;

        public RecipientSearchViewModel(ICheckAuthService checkAuthService,
            IProgressView progressView, IMessageDialog messDial, ITranslationsService transService,
            IBackOfficeConfigService backOfficeConfigService, IMvxNavigationService navigationService,
            IMvxLogProvider mvxLogProvider, IFlashQRCodeService flashQRCodeService,
            ICultureAndGlobalizationService cultureAndGlobalizationService, IRecipientsService recipientsService,
            INewControlService newControlService)
            : base(checkAuthService, progressView, messDial, transService, backOfficeConfigService, navigationService,
                mvxLogProvider, flashQRCodeService, cultureAndGlobalizationService, newControlService)
        {
            this.recipientsService = recipientsService;
        }

        public override bool QRCodeButtonVisible => false;
        public override string ViewTitle
        {
            get
            {
                return (TranslationsService.GetLabel(Label.Recipient));
            }
        }
        public override bool IsProgressBarVisible => false;

        /// <summary>
        /// Recipients have no code or designation, so the cell shows LastName in the Code slot and
        /// FirstName in the Designation slot.
        /// </summary>
        protected override ItemCell CreateCell(BackOfficeRecipient item)
        {
            return new ItemCell
            {
                Id = item.Id,
                Code = item.LastName,
                Designation = item.FirstName
            };
        }

        protected override async Task<BackOfficeRecipient> GetItemLight(string id)
        {
            var Recipient = await recipientsService.GetRecipientLight(id);
            return Recipient;
        }

        protected override async Task<BackOfficeRecipient> GetItemLightByCode(string code, ItemSearchViewModelParameters parameters)
        {
            var Recipient = await recipientsService.GetRecipientLightByCode(code, parameters?.RefBody ?? string.Empty);
            return Recipient;
        }

        protected override async Task<IList<ObjectId>> GetObjectIds(string searchText, ItemSearchViewModelParameters parameters)
        {
            // Forwards with notIn set to null, so both overloads end in the same service call.
            return await GetObjectIds(searchText, parameters, null);
        }

        /// <summary>
        /// notIn is passed to the service unchanged, together with the search text and RefBody.
        /// </summary>
        protected override async Task<IList<ObjectId>> GetObjectIds(string searchText, ItemSearchViewModelParameters parameters, List<string> notIn)
        {
            var recipients = await recipientsService.GetRecipientsLightWhere(searchText, parameters?.RefBody ?? string.Empty, notIn);
            return recipients;
        }
    }
}
