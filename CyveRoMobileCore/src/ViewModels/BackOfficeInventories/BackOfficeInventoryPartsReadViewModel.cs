/*
 * Lists the parts that already have a reading in the current back-office inventory, filtered by
 * search text, and lets the user delete or edit a reading. Each change is first written through
 * BOInventorySyncService, then reflected in PartCells.ObjectIds on the main thread. A row is
 * dropped when it no longer carries any quantity, and the other parts view is told its counts
 * changed. ParentNeedUpdate runs after each completed change.
 */
using CyveRo.Mobile.Core.Interfaces;
using CyveRo.Mobile.Core.Models;
using DMA.Common.Enums;
using MvvmCross.Logging;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CyveRo.Mobile.Core.ViewModels.BackOfficeInventories
{
    public class BackOfficeInventoryPartsReadViewModel : BackOfficeInventoryPartsBaseViewModel
    {
        private readonly ITranslationsService transService;

        public BackOfficeInventoryPartsReadViewModel(ICheckAuthService checkAuthService,
                                                     ICurrentEditingDocument currentEditingDocument,
                                                     IDeviceInfo deviceInfo,
                                                     ITranslationsService transService,
                                                     IMvxLogProvider mvxLogProvider,
                                                     IBoiSyncService boInventorySyncService,
                                                     IMessageDialog messageDialog,
                                                     IFlashQRCodeService flashQRCodeService,
                                                     INewControlService newControlService
                                                     )
            : base(checkAuthService,
                   currentEditingDocument,
                   deviceInfo,
                   mvxLogProvider,
                   boInventorySyncService,
                   messageDialog,
                   flashQRCodeService,
                   newControlService)
        {
            this.transService = transService;
        }

        public override string ViewTitle
        {
            get
            {
                return transService.GetLabel(DMA.Common.Enums.Label.GmaoBoInventoryPartReadingList).ToUpper();
            }
        }

        /// <summary>
        /// Only cells carrying a report part reference have a reading to delete; other cells are
        /// ignored and the parent is not notified.
        /// </summary>
        protected override async Task ExecuteDeletePartCell(InventoryPartCell inventoryPartCell)
        {
            if (!string.IsNullOrEmpty(inventoryPartCell.RefReport))
            {
                await BOInventorySyncService.DeleteInventoryReportPartAsync(inventoryPartCell.RefReport);

                // The lookup builds a new ObjectId from the cell Id, so a match depends on
                // ObjectId equality; when nothing matches (-1) the list is left untouched but the
                // parent is still notified.
                int objectIdindex = PartCells.ObjectIds.IndexOf(new ObjectId { Id = inventoryPartCell.Id });
                if (objectIdindex != -1)
                {
                    // Without an original quantity the line existed only through the deleted
                    // reading, so it leaves this list. Otherwise the entry is reassigned to
                    // itself, keeping the row at its index, where it falls back to the original
                    // quantity.
                    if (!inventoryPartCell.InventoryPartLine.OriginalQuantity.HasValue)
                    {
                        await GetAsyncDispatcher().ExecuteOnMainThreadAsync(() =>
                        {
                            PartCells.ObjectIds.RemoveAt(objectIdindex);
                            PartCells.ResetCellCollection();
                        });

                        // Runs after the main-thread removal has completed, so the other view sees
                        // the updated list.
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
            try
            {
                // An empty answer is allowed and comes back as null, which the code below treats
                // as clearing the reading; negative values are refused.
                var readingQuantity = await MessageDialog.AskDecimalAsync(
                    transService.GetLabel(Label.GmaoBoInventoryPartTextQuantity),
                    transService.GetLabel(Label.InsufficientQuantity),
                    transService.GetLabel(Label.Quantity),
                    new AskDecimalParameters { AllowEmpty = true, AllowNegative = false });

                // The sync service is updated before the list, so the list only changes after the
                // update call has completed.
                await BOInventorySyncService.UpdateInventoryPart(
                    CurrentEditingDocument.BackOfficeInventory,
                    inventoryPartCell.Id,
                    inventoryPartCell.RefReport,
                    readingQuantity);

                int objectIdindex = PartCells.ObjectIds.IndexOf(new ObjectId { Id = inventoryPartCell.Id });
                if (objectIdindex != -1)
                {
                    // A cleared quantity removes the row from the read list, mirroring the delete
                    // path.
                    if (!readingQuantity.HasValue)
                    {
                        await GetAsyncDispatcher().ExecuteOnMainThreadAsync(() =>
                        {
                            PartCells.ObjectIds.RemoveAt(objectIdindex);
                            PartCells.ResetCellCollection();
                        });

                        OtherInventoryPartViewModel.OnPartsQuantityChanged();
                    }
                    else
                        PartCells.ObjectIds[objectIdindex] = PartCells.ObjectIds[objectIdindex];
                }

                // Skipped when the dialog or update is cancelled, because the empty catch below
                // swallows TaskCanceledException.
                ParentNeedUpdate();
            }
            catch (TaskCanceledException)
            {
            }
        }

        protected override async Task UpdateLinesAsync(string currentSearchText)
        {
            // The matching ids are fetched before switching threads; only the collection
            // replacement runs on the main thread.
            IList<ObjectId> parts = await BOInventorySyncService.GetReadPartsIds(CurrentEditingDocument.BackOfficeInventory.Id, currentSearchText);

            await GetAsyncDispatcher().ExecuteOnMainThreadAsync(() => PartCells.ObjectIds.ReplaceWith(parts));
        }
    }
}
