/*
 * Backs a multi-select list of work request states for the shared item-search base view model. The
 * base view model asks this class for ids matching the search text, loads each state by id and
 * turns it into a display cell. Every lookup goes through the injected template service, and
 * archived states are filtered out of every id search. The two-argument search also drops ids the
 * caller has excluded, such as states that are already selected.
 */
using DMA.Common.Enums;
using DMA.Common.Models;
using CyveRo.Mobile.Core.Interfaces;
using CyveRo.Mobile.Core.Models;
using CyveRo.Mobile.Core.ViewModels.Common;
using Microsoft.Extensions.Logging;
using MvvmCross.IoC;
using MvvmCross.Navigation;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace CyveRo.Mobile.Core.ViewModels.WorkRequests
{
    public class WorkRequestStateMultiSelectViewModel : ItemSearchMultiResultViewModel<WorkRequestState, ItemCell, ItemSearchMultiResultViewModelParameters<WorkRequestState>>
    {
        /// <summary>
        /// Injected state service; it serves both the id searches and the single-item loads.
        /// </summary>
        private readonly ITemplateService<WorkRequestState> tdp;
        public WorkRequestStateMultiSelectViewModel(
                        ICheckAuthService checkAuthService,
                        IProgressView progressView,
                        IMessageDialog messDial,
                        ITranslationsService transService,
                        IBackOfficeConfigService backOfficeConfigService,
                        IMvxNavigationService navigationService,
                        ILoggerProvider loggerProvider,
                        ICultureAndGlobalizationService cultureAndGlobalizationService,
                        INewControlService newControlService
        , IMvxIoCProvider mvxIoCProvider, ITemplateService<WorkRequestState> WorkRequestStateService
        ) : base(checkAuthService, progressView, messDial, transService, backOfficeConfigService, navigationService, loggerProvider, cultureAndGlobalizationService, newControlService, mvxIoCProvider)
        {
            tdp = WorkRequestStateService;
        }
        /// <summary>
        /// Both overrides return false, hiding the base view's progress bar and QR-code scan button
        /// for this list.
        /// </summary>
        public override bool IsProgressBarVisible { get { return false; } }
        public override bool QRCodeButtonVisible { get { return false; } }
        public override string ViewTitle => TranslationsService.GetLabel(Label.msk_stari);
        protected override ItemCell CreateCell(WorkRequestState item)
        {
            return new ItemCell
            {
                Id = item.Id,
                Code = item?.Value ?? string.Empty
            };
        }

        protected override async Task<WorkRequestState> GetItemLight(string id)
        {
            return await tdp.GetItemByIdAsync(id);
        }

        protected override async Task<IList<ObjectId>> GetObjectIds(string searchText)
        {

            // Matching is a case-insensitive substring test, done by upper-casing both sides:
            // searching "open" matches a state valued "Reopened". An empty or null search returns
            // every non-archived id. Value is passed to the service as the second selector.
            return string.IsNullOrEmpty(searchText) ? await tdp.GetItemsIdWhere<string>(p => !p.IsArchived, p => p.Value) : await tdp.GetItemsIdWhere<string>(p => p.Value.ToUpper().Contains(searchText.ToUpper()) && !p.IsArchived, p => p.Value);
        }

        protected override async Task<IList<ObjectId>> GetObjectIds(string searchText, List<string> notIn)
        {
            // Returns the same ids as the single-argument overload, minus the excluded state ids.
            if (notIn == null || notIn.Count == 0)
            {
                // An empty exclusion list skips the extra Contains test, so it gives the same
                // result as having no list at all.
                var result = await GetObjectIds(searchText);
                return result;
            }
            return string.IsNullOrEmpty(searchText) ? await tdp.GetItemsIdWhere<string>(p => !p.IsArchived && !notIn.Contains(p.Id), p => p.Value) : await tdp.GetItemsIdWhere<string>(p => p.Value.ToUpper().Contains(searchText.ToUpper()) && !p.IsArchived && !notIn.Contains(p.Id), p => p.Value);
        }
    }
}
