/*
 * Child tab of an inventory that lists parts still to be read. Deleting or editing a row first
 * updates storage through the sync service. The row's id is then removed from PartCells on the
 * main thread, and the paired view model held in OtherInventoryPartViewModel is told that
 * quantities changed. Each path ends with ParentNeedUpdate. UpdateLinesAsync reloads the listed
 * ids for the current search text.
 */
using CyveRo.Mobile.Core.Interfaces;
using CyveRo.Mobile.Core.Models;
using MvvmCross.Logging;
using System;
using System.Threading.Tasks;

namespace CyveRo.Mobile.Core.ViewModels.BackOfficeInventories
{
    public class BackOfficeInventoryPartsToReadViewModel : BackOfficeInventoryPartsBaseViewModel
    {
        private readonly ITranslationsService transService;
        public BackOfficeInventoryPartsToReadViewModel(ICheckAuthService checkAuthService,
                                                       ICurrentEditingDocument currentEditingDocument,
                                                       IDeviceInfo deviceInfo,
                                                       ITranslationsService transService,
                                                       IMvxLogProvider mvxLogProvider,
                                                       IBoiSyncService boInventorySyncService,
                                                       IMessageDialog messageDialog,
                                                       IFlashQRCodeService flashQRCodeService,
                                                       INewControlService newControlService)
                                                : base(checkAuthService, currentEditingDocument, deviceInfo, mvxLogProvider,
                                                       boInventorySyncService, messageDialog, flashQRCodeService, newControlService)

        {
            this.transService = transService;
        }

        /// <summary>
        /// The tab title is the translated label, in upper case.
        /// </summary>
        public override string ViewTitle => transService.GetLabel(DMA.Common.Enums.Label.ToRead).ToUpper();

        protected override async Task ExecuteDeletePartCell(InventoryPartCell inventoryPartCell)
        {
            // Only rows with a report reference are deleted. A row without one is left as it is,
            // and ParentNeedUpdate is not called.
            if (!string.IsNullOrEmpty(inventoryPartCell.RefReport))
            {
                await BOInventorySyncService.DeleteInventoryReportPartAsync(inventoryPartCell.RefReport);
                // The search key is a fresh ObjectId with only Id set, so IndexOf finds the row
                // only if ObjectId equality compares Id. A result of -1 means the row is no longer
                // listed.
                int objectIdindex = PartCells.ObjectIds.IndexOf(new ObjectId { Id = inventoryPartCell.Id });
                if (objectIdindex != -1)
                {
                    // When the line has an original quantity, the row is dropped from this list
                    // and the paired view model is notified.
                    if (inventoryPartCell.InventoryPartLine.OriginalQuantity.HasValue)
                    {
                        // The collection change runs on the main thread and is awaited before the
                        // paired view model is notified.
                        await GetAsyncDispatcher().ExecuteOnMainThreadAsync(() =>
                        {
                            PartCells.ObjectIds.RemoveAt(objectIdindex);
                            PartCells.ResetCellCollection();
                        }, true);
                        OtherInventoryPartViewModel.OnPartsQuantityChanged();
                    }
                    else
                        PartCells.ObjectIds[objectIdindex] = PartCells.ObjectIds[objectIdindex];
                }
                ParentNeedUpdate();
            }
        }

        protected override async Task ExecuteEditPartCell(InventoryPartCell inventoryPartCell)
        {
            decimal? readingQuantity = 0;
            try
            {
                // Only a non-empty, non-negative decimal is accepted. If the dialog ends with
                // TaskCanceledException, the catch below swallows it and nothing is saved or
                // removed.
                readingQuantity = await MessageDialog.AskDecimalAsync(transService.GetLabel(DMA.Common.Enums.Label.QteFinale),
                                                                     transService.GetLabel(DMA.Common.Enums.Label.Quantity),
                                                                     transService.GetLabel(DMA.Common.Enums.Label.Value),
                                                                     new AskDecimalParameters { AllowEmpty = false, AllowNegative = false });

                // Saves the entered quantity against the part's id and report reference. After
                // that the row leaves this list whatever value was entered.
                await BOInventorySyncService.UpdateInventoryPart(CurrentEditingDocument.BackOfficeInventory, inventoryPartCell.Id, inventoryPartCell.RefReport, readingQuantity);
                int objectIdindex = PartCells.ObjectIds.IndexOf(new ObjectId { Id = inventoryPartCell.Id });
                if (objectIdindex != -1)
                {
                    await GetAsyncDispatcher().ExecuteOnMainThreadAsync(() =>
                    {
                        PartCells.ObjectIds.RemoveAt(objectIdindex);
                        PartCells.ResetCellCollection();
                    }, true);
                    OtherInventoryPartViewModel.OnPartsQuantityChanged();
                }
                ParentNeedUpdate();
            }
            catch (TaskCanceledException) { }
        }

        /// <summary>
        /// Runs the query off the main thread, then swaps the results into the bound collection.
        /// </summary>
        protected override async Task UpdateLinesAsync(string currentSearchText)
        {
            var parts = (await BOInventorySyncService.GetPartsToReadIds(CurrentEditingDocument.BackOfficeInventory.Id, currentSearchText));

            // The whole id collection is replaced in one main-thread call instead of being changed
            // item by item.
            await GetAsyncDispatcher().ExecuteOnMainThreadAsync(() => PartCells.ObjectIds.ReplaceWith(parts), true);
        }
    }
}
