/*
 * Adapts the generic item search to work orders: the base ItemSearchViewModel drives searching and
 * selection, and this class supplies how matching ids are found, how a work order is loaded and
 * how each one is shown as a list cell. The search text and the parameters' BodyIds go to the work
 * order service to get matching ids. Both the light and the full load fetch the work order with
 * its children by id. The QR code button and the progress bar are turned off.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using DMA.Common.Enums;
using DMA.Common.Models;
using DMA.Common.ViewModels;
using CyveRo.Mobile.Core.Interfaces;
using CyveRo.Mobile.Core.Models;
using CyveRo.Mobile.Core.ViewModels.Common;
using MvvmCross.Logging;
using MvvmCross.Navigation;

namespace CyveRo.Mobile.Core.ViewModels.WorkOrders
{
    /// <summary>
    /// ViewModel that allow a user to search and select a WorkOrder
    /// </summary>
    public class WorkOrderSearchViewModel : ItemSearchViewModel<WorkOrder, ItemCell, WorkOrderSearchViewModelParameters>
    {
        /// <summary>
        /// The one service behind both the id search and the per-id loads.
        /// </summary>
        private readonly IWorkOrderService workOrderService;

        public WorkOrderSearchViewModel(ICheckAuthService checkAuthService,
            IProgressView progressView,
            IMessageDialog messDial,
            ITranslationsService transService,
            IBackOfficeConfigService backOfficeConfigService,
            IMvxNavigationService navigationService,
            IMvxLogProvider mvxLogProvider,
            IFlashQRCodeService flashQRCodeService,
            ICultureAndGlobalizationService cultureAndGlobalizationService,
            IWorkOrderService workOrderService,
            INewControlService newControlService)
            : base(checkAuthService, progressView, messDial, transService, backOfficeConfigService, navigationService,
                  mvxLogProvider, flashQRCodeService, cultureAndGlobalizationService, newControlService)

        {
            this.workOrderService = workOrderService;
        }

        /// <inheritdoc/>
        public override bool QRCodeButtonVisible => false;
        /// <inheritdoc/>
        public override string ViewTitle => TranslationsService.GetLabel(Label.SearchChildStorePartViewModel_ViewTitle);

        /// <inheritdoc/>
        public override bool IsProgressBarVisible => false;

        /// <inheritdoc/>
        protected override ItemCell CreateCell(WorkOrder item)
        {
            // The cell shows the work order id as both Id and Code, with Title as the designation.
            return new ItemCell()
            {
                Id = item.Id,
                Code = item.Id, 
                Designation = item.Title
            };
        }

        /// <inheritdoc/>
        protected override ItemSearchViewModelResult<WorkOrder> CreateEmptyWithCode(string code)
        {
            // Builds a placeholder result flagged IsFake that carries the typed code in Comment,
            // which GetItemName returns as the item's display name.
            return new ItemSearchViewModelResult<WorkOrder>(){ IsFake = true, Item = new WorkOrder() { Comment = code}};
        }

        /// <inheritdoc/>
        protected override async Task<WorkOrder> GetItemLight(string id)
        {
            // The light load uses the same service call as GetItemWithChilds, so it also returns
            // the children.
            WorkOrder WorkOrder = await this.workOrderService.GetBackOfficeWorkOrderWithChilds(id);
            return WorkOrder;
        }

        /// <inheritdoc/>
        protected override Task<WorkOrder> GetItemLightByCode(string code, WorkOrderSearchViewModelParameters parameters)
        {
            // A lookup by code does not query the service; it completes at once with a new, empty
            // WorkOrder.
            return Task.FromResult(new WorkOrder());
        }

        /// <inheritdoc/>
        protected override string GetItemName(WorkOrder item)
        {
            return item.Comment;
        }

        /// <inheritdoc/>
        protected override async Task<WorkOrder> GetItemWithChilds(string id)
        {
            WorkOrder WorkOrder = await this.workOrderService.GetBackOfficeWorkOrderWithChilds(id);
            return WorkOrder;
        }

        /// <inheritdoc/>
        protected override async Task<IList<ObjectId>> GetObjectIds(string searchText, WorkOrderSearchViewModelParameters parameters)
        {
            // parameters is dereferenced for BodyIds, so it must not be null when a search runs.
            IList<ObjectId> WorkOrders =
                await workOrderService.GetWorkOrdersLightWhere(searchText, parameters.BodyIds);
            return WorkOrders;
        }
    }
}
