/*
 * Base view model for an inventory parts list that loads part cells lazily and filters them by
 * search text. Text from the SearchText setter, the clear command or a scanned QR code goes
 * through UpdateSearchText, which also forwards it to the paired view model. StartNewSearchAsync
 * then runs at most one UpdateLinesAsync at a time, and requests that arrive during a run collapse
 * to the latest one. Changes reported by the paired view model only set flags, which ViewSelected
 * applies when this view is next selected. Subclasses supply line loading, editing and deleting.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using CyveRo.Mobile.Core.Helpers;
using CyveRo.Mobile.Core.Interfaces;
using CyveRo.Mobile.Core.Models;
using CyveRo.Mobile.Core.ViewModels.Common;
using DMA.Common.Enums;
using MvvmCross.Commands;
using MvvmCross.Logging;

namespace CyveRo.Mobile.Core.ViewModels.BackOfficeInventories
{
    public abstract class BackOfficeInventoryPartsBaseViewModel : BackOfficeInventoryChildViewModel,
                                                   IOtherInventoryPartViewModel, IDisposable
    {
        /// <summary>
        /// Texts requested for searching; a non-empty list means a search is in progress. Guarded
        /// by searchLock.
        /// </summary>
        private readonly List<string> toSearch = new List<string>();
        private readonly IDeviceInfo deviceInfo;
        private readonly IFlashQRCodeService flashQRCodeService;
        /// <summary>
        /// hasNewSearchText, needUpdate and newSearchText hold changes reported from outside until
        /// ViewSelected consumes them.
        /// </summary>
        private bool hasNewSearchText = false;
        private bool isInitialized = false;
        private bool needUpdate = false;
        private IMvxAsyncCommand clearCommand;
        private IMvxAsyncCommand<InventoryPartCell> editPartCellCommand;
        private string newSearchText = string.Empty;
        private IMvxAsyncCommand qrCodeCommand;
        /// <summary>
        /// Initial count of 1, so it acts as a mutex around toSearch. Dispose nulls it.
        /// </summary>
        private SemaphoreSlim searchLock = new SemaphoreSlim(1);
        private string searchText = string.Empty;

        protected BackOfficeInventoryPartsBaseViewModel(
            ICheckAuthService checkAuthService,
            ICurrentEditingDocument currentEditingDocument,
            IDeviceInfo deviceInfo,
            IMvxLogProvider mvxLogProvider,
            IBoiSyncService boInventorySyncService,
            IMessageDialog messageDialog,
            IFlashQRCodeService flashQRCodeService,
            INewControlService newControlService)
            : base(checkAuthService, currentEditingDocument, mvxLogProvider, newControlService)
        {
            CurrentEditingDocument = currentEditingDocument;
            this.deviceInfo = deviceInfo;
            BOInventorySyncService = boInventorySyncService;
            MessageDialog = messageDialog;
            this.flashQRCodeService = flashQRCodeService;
            // LoadCell is the factory that builds each cell from its ObjectId when the collection
            // needs it.
            PartCells = new SuperLazyLoadCellCollection<InventoryPartCell>(LoadCell);
        }

        public IMvxAsyncCommand ClearSearchCommand => clearCommand ?? (clearCommand = new MvxAsyncCommand(ExecuteClearSearch));

        public IMvxAsyncCommand<InventoryPartCell> EditPartCellCommand => editPartCellCommand ?? (editPartCellCommand = new MvxAsyncCommand<InventoryPartCell>(ExecuteEditPartCell, inventoryPartCell => ViewIsEnabled));

        public IMvxAsyncCommand FlashQRCodeCommand => qrCodeCommand ?? (qrCodeCommand = new MvxAsyncCommand(ExecuteFlashQRCode));

        public bool IsSearchWithQrCodeVisible => !deviceInfo.IsZebraDevice();

        /// <summary>
        /// Must be assigned before any search text is set, because UpdateSearchText calls it
        /// without a null check.
        /// </summary>
        public IOtherInventoryPartViewModel OtherInventoryPartViewModel { get; set; }

        public SuperLazyLoadCellCollection<InventoryPartCell> PartCells { get; private set; }

        public string SearchText
        {
            get => searchText;
            set
            {
                // The setter does not wait for the search it starts.
                UpdateSearchText(value);
                StartNewSearch(searchText);
            }
        }

        protected IBoiSyncService BOInventorySyncService { get; private set; }

        protected ICurrentEditingDocument CurrentEditingDocument { get; private set; }

        protected IMessageDialog MessageDialog { get; private set; }


        public void OnPartsQuantityChanged()
        {
            needUpdate = true;
        }

        public void OnSearchTextChanged(string newSearchT)
        {
            // Text is recorded only when it differs under the back-office comparison. Nothing
            // calls back into the other view model here, so the two never notify each other in a
            // loop.
            if (!StringHelper.StringAreBackOfficeEqual(newSearchT, newSearchText))
            {
                needUpdate = true;
                hasNewSearchText = true;
                newSearchText = newSearchT;
            }
        }

        public override void ViewAppearing()
        {
            base.ViewAppearing();

            // The first appearance runs the initial search with the current text, which starts out
            // empty.
            if (!isInitialized)
            {
                StartNewSearch(searchText);
                isInitialized = true;
            }
        }

        public override void ViewSelected()
        {
            base.ViewSelected();

            if (needUpdate)
            {
                if (hasNewSearchText)
                {
                    // Applying the pending text also forwards it back to the paired view model,
                    // which only records it if it differs.
                    newSearchText = newSearchText ?? string.Empty;
                    UpdateSearchText(newSearchText);
                }

                // The search runs again even when only quantities changed, so the lines are
                // refreshed.
                StartNewSearch(searchText);
                hasNewSearchText = false;
                newSearchText = string.Empty;
                needUpdate = false;
            }
        }

        protected abstract Task ExecuteDeletePartCell(InventoryPartCell inventoryPartCell);

        protected abstract Task ExecuteEditPartCell(InventoryPartCell inventoryPartCell);

        protected abstract Task UpdateLinesAsync(string currentSearchText);

        private async Task ExecuteClearSearch()
        {
            UpdateSearchText(string.Empty);
            await StartNewSearchAsync(searchText);
        }

        private async Task ExecuteFlashQRCode()
        {
            try
            {
                // A cancelled scan surfaces as TaskCanceledException and is ignored. An empty
                // result leaves the search unchanged.
                var partCode = await flashQRCodeService.GetQRCodeAsync();

                if (!string.IsNullOrEmpty(partCode))
                {
                    UpdateSearchText(partCode);
                    await StartNewSearchAsync(searchText);
                }
            }
            catch (TaskCanceledException)
            {
            }
        }

        private InventoryPartCell LoadCell(ObjectId objectId)
        {
            // The position in ObjectIds sets alternating rows: index 3 gives IsEven false.
            var index = PartCells.ObjectIds.IndexOf(objectId);

            var inventoryPartLine = BOInventorySyncService.GetInventoryPartLine(objectId.Id);
            inventoryPartLine.PartCodeAndNameLabelText = SetPartCodeAndNameLabelText(inventoryPartLine);
            var cell = new InventoryPartCell(
                inventoryPartLine,
                ExecuteDeletePartCell,
                ci => NewControlService.GetControlInfoForBodyOrShared(ci, BodyId, SharedData))
                       {
                           IsEven = index % 2 == 0
                       };

            return cell;
        }

        /// <summary>
        /// Joins the fields that are visible. Code "A1" and name "Bolt" with both visible give "A1
        /// - Bolt". With only the name visible the result is "Bolt", and with neither it is empty.
        /// </summary>
        private string SetPartCodeAndNameLabelText(InventoryPartLine inventoryPartLine)
        {
            return (InventoryPartCode ? inventoryPartLine.PartCode : string.Empty) +
                   (InventoryPartCode && InventoryPartDesignation ? " - " : string.Empty) +
                   (InventoryPartDesignation ? inventoryPartLine.PartName : string.Empty);
        }

        private void StartNewSearch(string text)
        {
            // Runs on the thread pool so synchronous callers such as the property setter are not
            // blocked.
            Task.Run(async () => await StartNewSearchAsync(text));
        }

        /// <summary>
        /// Only the call that finds toSearch empty runs a search. Later callers just append their
        /// text and return. For example, with "a" running while "ab" and "abc" arrive, the list
        /// becomes [a, ab, abc]. After "a" finishes, only "abc" is searched and "ab" is skipped.
        /// </summary>
        private async Task StartNewSearchAsync(string textToSearch)
        {
            textToSearch = textToSearch ?? string.Empty;
            bool doSearch = false;

            await searchLock.WaitAsync();
            doSearch = toSearch.Count == 0;
            toSearch.Add(textToSearch ?? string.Empty);
            searchLock.Release();

            if (doSearch)
            {
                bool doNewSearch = false;
                string newSearch = string.Empty;

                try
                {
                    var sw = new Stopwatch();

                    sw.Start();
                    MvxLog.Trace("Begin search on " + textToSearch);

                    await UpdateLinesAsync(textToSearch);
                    MvxLog.Trace(string.Format(System.Globalization.CultureInfo.CurrentCulture, "End  search on {0}. Take {1} ms", textToSearch, sw.ElapsedMilliseconds));
                }
                finally
                {
                    // The finally block clears the queue even when UpdateLinesAsync throws.
                    // Otherwise toSearch would stay non-empty and no later search would ever
                    // start.
                    await searchLock.WaitAsync();
                    // A count above 1 means texts arrived after the running one. The first entry
                    // is always the search that just finished.
                    if (toSearch.Count > 1)
                    {
                        doNewSearch = true;
                        newSearch = toSearch.Last();
                    }

                    toSearch.Clear();
                    searchLock.Release();
                }

                // The follow-up runs outside the lock. Because the list is now empty, that call
                // performs the search itself.
                if (doNewSearch)
                    await StartNewSearchAsync(newSearch);
            }
        }

        private void UpdateSearchText(string text)
        {
            text = text ?? string.Empty;
            // SetProperty raises the SearchText change notification.
            SetProperty(ref searchText, text, nameof(SearchText));
            OtherInventoryPartViewModel.OnSearchTextChanged(searchText);
        }

        /// <summary>
        /// Visibility is read from NewControlService on every access, so label text follows the
        /// current control settings.
        /// </summary>
        public bool InventoryPartCode
        {
            get => NewControlService.GetControlInfoForBodyOrShared(ControlIdentifier.InventoryPartCode, BodyId, SharedData).Visible;
        }

        public bool InventoryPartDesignation
        {
            get => NewControlService.GetControlInfoForBodyOrShared(ControlIdentifier.InventoryPartDesignation, BodyId, SharedData).Visible;
        }

       #region IDisposable Support

        private bool disposedValue = false;

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Only the semaphore is released, and a second call does nothing because of disposedValue.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    if (searchLock != null)
                    {
                        searchLock.Dispose();
                        searchLock = null;
                    }
                }

                disposedValue = true;
            }
        }

      #endregion
    }
}
