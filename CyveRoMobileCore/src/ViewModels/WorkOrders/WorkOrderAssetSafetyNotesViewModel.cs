/*
 * Exposes the asset safety notes of the work order being edited as a read-only string for a child
 * view of the work order screen, under a translated, upper-cased title.
 */
using DMA.Common.Enums;
using CyveRo.Mobile.Core.Interfaces;
using CyveRo.Mobile.Core.Models;
using MvvmCross.Logging;

namespace CyveRo.Mobile.Core.ViewModels.WorkOrders
{
    public class WorkOrderAssetSafetyNotesViewModel : WorkOrderChildViewModel
    {
        private readonly ITranslationsService transService;

        public WorkOrderAssetSafetyNotesViewModel(ICheckAuthService checkAuthService, ITranslationsService transService, ICurrentEditingDocument currentEditingDocument, IMvxLogProvider mvxLogProvider, INewControlService newControlService) : base(checkAuthService, currentEditingDocument, mvxLogProvider, newControlService)
        {
            this.transService = transService;
        }

        public override string ViewTitle => transService.GetLabel(Label.WOWResolutionSummary).ToUpper();

        /// <summary>
        /// Falls back to an empty string when no work order is being edited or it has no notes, so
        /// bindings never receive null.
        /// </summary>
        public string AssetSafetyNotes => this.WOrder?.AssetSafetyNotes ?? string.Empty;
    }
}
