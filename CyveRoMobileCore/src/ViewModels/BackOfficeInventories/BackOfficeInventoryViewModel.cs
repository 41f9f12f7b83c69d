/*
 * Parent screen for editing one back-office inventory, hosting the info, parts-to-read and
 * parts-read child tabs. InitBackOfficeInventory stores the id. LoadAsync then fetches the
 * inventory, creates and saves a report if it has none, and publishes the inventory through the
 * shared current-editing document that the children read. CreateChilds uses the loaded inventory
 * to build the visible tabs and links the two part tabs to each other. Sending saves, sends the
 * report, resyncs and closes the screen unless the report was rejected.
 * SaveOrDeleteBackOfficeInventory saves a dirty inventory or drops an unchanged report, then
 * clears the shared document.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using CyveRo.Mobile.Core.Interfaces;
using CyveRo.Mobile.Core.Models;
using CyveRo.Mobile.Core.Sal;
using CyveRo.Mobile.Core.ViewModels.Common;
using MvvmCross;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;

namespace CyveRo.Mobile.Core.ViewModels.BackOfficeInventories
{
    public class BackOfficeInventoryViewModel : BackOfficeInventoryBaseViewModel<IChildViewModel>
    {
        private readonly IInventoryIsDirtyService inventoryIsDirtyService;
        private readonly IReportFromBackOfficeInventoryService reportFromBackOfficeInventoryService;
        /// <summary>
        /// Shared holder through which child view models reach the inventory. LoadAsync sets it,
        /// and the send flow and SaveOrDeleteBackOfficeInventory clear it.
        /// </summary>
        private ICurrentEditingDocument currentEditingDocument;

        /// <summary>
        /// Becomes true once CreateChilds has finished. AreChildLoaded exposes it alongside the
        /// ChildLoaded event.
        /// </summary>
        private bool areChildLoaded = false;
        private BackOfficeInventory backOfficeInventory = null;
        /// <summary>
        /// Id passed to InitBackOfficeInventory, kept apart from backOfficeInventory so the
        /// inventory can be fetched again after a rejected send.
        /// </summary>
        private string backOfficeInventoryId = string.Empty;

        public BackOfficeInventoryViewModel(ICheckAuthService checkAuthService,
                                            IProgressView progressView,
                                            IMessageDialog messDial,
                                            ITranslationsService transService,
                                            IBackOfficeConfigService backOfficeConfigService,
                                            IMvxNavigationService navigationService,
                                            IMvxLogProvider mvxLogProvider,
                                            IBoiSyncService boiSyncService,
                                            ICurrentEditingDocument currentEditingDocument,
                                            IInventoryIsDirtyService inventoryIsDirtyService,
                                            IReportFromBackOfficeInventoryService reportFromBackOfficeInventoryService,
                                            ICultureAndGlobalizationService cultureAndGlobalizationService,
                                            INewControlService newControlService)
            : base(checkAuthService, progressView, messDial, transService, backOfficeConfigService,
                   navigationService, mvxLogProvider, boiSyncService, cultureAndGlobalizationService, newControlService)
        {
            this.currentEditingDocument = currentEditingDocument;
            this.inventoryIsDirtyService = inventoryIsDirtyService;
            this.reportFromBackOfficeInventoryService = reportFromBackOfficeInventoryService;
        }

        public override event EventHandler ChildLoaded;

        public override bool AreChildLoaded => areChildLoaded;

        public override string TitleView => TranslationsService.GetLabel(DMA.Common.Enums.Label.Stock);

        protected override bool CheckConnectionAuto => false;

        protected override bool NeedCloseOnAuthDenied => true;

        public override void ParentNeedUpdate()
        {
            // Raises CanExecuteChanged on SendCommand so whether it can run is checked again.
            SendCommand.RaiseCanExecuteChanged();
        }

        protected override void CreateChilds()
        {
            // Childs is locked while it is filled and the part tabs are paired, so other code
            // locking the same list never sees a half-built set.
            lock (Childs)
            {
                // Both part tabs use the same control identifier, so a single control setting
                // shows or hides them together.
                var childs = new List<Tuple<Type, DMA.Common.Enums.ControlIdentifier>>
                {
                    new Tuple<Type, DMA.Common.Enums.ControlIdentifier>(typeof(BackOfficeInventoryInfoViewModel), DMA.Common.Enums.ControlIdentifier.BackOfficeInventoryGeneralInfo),
                    new Tuple<Type, DMA.Common.Enums.ControlIdentifier>(typeof(BackOfficeInventoryPartsToReadViewModel), DMA.Common.Enums.ControlIdentifier.BackOfficeInventoryParts),
                    new Tuple<Type, DMA.Common.Enums.ControlIdentifier>(typeof(BackOfficeInventoryPartsReadViewModel), DMA.Common.Enums.ControlIdentifier.BackOfficeInventoryParts),//for BackOfficeInventoryPartsReadViewModel, use same controlIdentified than the BackOfficeInventoryReadViewModel because they are
                };
                foreach (var vm in childs)
                {
                    // Needs backOfficeInventory loaded by LoadAsync, because its body id and
                    // shared data decide each tab's visibility and rights.
                    ControlInfo controlInfo = NewControlService.GetControlInfoForBodyOrShared(vm.Item2, backOfficeInventory.BodyId, backOfficeInventory.SharedData);
                    // Create child
                    if (controlInfo.Visible)
                    {
                        // Built through the IoC container so constructor dependencies are
                        // injected. The cast assumes every listed type derives from
                        // BackOfficeInventoryChildViewModel.
                        var child = Mvx.IoCProvider.IoCConstruct(vm.Item1) as BackOfficeInventoryChildViewModel;
                        child.ParentViewModel = this;
                        child.ViewRight = controlInfo;
                        Childs.Add(child);
                    }
                }

                if (Childs.Any())
                {
                    // The first visible tab starts selected.
                    Childs.First().Selected = true;

                    var boiPartsToReadViewModel = Childs.FirstOrDefault(x => x.GetType() == typeof(BackOfficeInventoryPartsToReadViewModel)) as BackOfficeInventoryPartsToReadViewModel;
                    var boiPartsReadViewModel = Childs.FirstOrDefault(x => x.GetType() == typeof(BackOfficeInventoryPartsReadViewModel)) as BackOfficeInventoryPartsReadViewModel;

                    // Pairing happens only when both part tabs are visible. Each tab holds the
                    // other, so a change in one can call OnPartsQuantityChanged on the other.
                    if (boiPartsToReadViewModel != null && boiPartsReadViewModel != null)
                    {
                        boiPartsToReadViewModel.OtherInventoryPartViewModel = boiPartsReadViewModel;
                        boiPartsReadViewModel.OtherInventoryPartViewModel = boiPartsToReadViewModel;
                    }
                }
            }

            // The flag is set and the event raised after the lock is released, even when no tab
            // was visible.
            areChildLoaded = true;
            ChildLoaded?.Invoke(this, EventArgs.Empty);
        }

        protected override async Task ExecuteSendBackOfficeInventory(CancellationToken cancellationToken)
        {
            await ExecuteSyncFunctionAsync(TranslationsService.GetLabel(DMA.Common.Enums.Label.Send), async () =>
            {
                // Save boi
                await BoiSyncService.SaveBackOfficeInventoryAsync(backOfficeInventory);
                // The save above runs before the connection check, so it happens even when sending
                // is not possible.
                if (await CheckConnection())
                {
                    SendResult sendRes = await BoiSyncService.SendInventoryReportAsync(backOfficeInventory.Id);
                    await BoiSyncService.SyncItemsAsync(cancellationToken);

                    ProgressView.HideProgressView();

                    // Close creation
                    if (sendRes.IsNetworkError || sendRes.Accepted.Contains(backOfficeInventory.Id))
                    {
                        // A send that was accepted, or that failed on the network, clears the
                        // inventory here and in the shared document before closing.
                        backOfficeInventory = null;
                        currentEditingDocument.BackOfficeInventory = null;
                        await NavigationService.Close(this, true);
                    }
                    // Something did heppend while sending 
                    else
                    {
                        // Get boi
                        var newBackOfficeInventory = await BoiSyncService.GetBackOfficeInventoryWithChilds(backOfficeInventoryId);
                        // On rejection the inventory is fetched again by the stored id with its
                        // children. If it no longer exists the screen closes; otherwise editing
                        // continues on the fresh copy, which children see through the shared
                        // document.
                        backOfficeInventory = newBackOfficeInventory;
                        currentEditingDocument.BackOfficeInventory = backOfficeInventory;
                        if (backOfficeInventory == null) await NavigationService.Close(this, true);
                    }
                }
                else
                {
                    // Without a connection a short message is shown and the screen closes, while
                    // the save done above remains.
                    MessageDialog.SendLightMessage(TranslationsService.GetLabel(DMA.Common.Enums.Label.UnableToConnectForCheck));
                    await NavigationService.Close(this, true);
                }
            });
        }



        protected override void InitBackOfficeInventory(string boiId)
        {
            // An empty or null id shows an error message, then throws ArgumentException.
            if (string.IsNullOrEmpty(boiId))
            {
                MessageDialog.SendLightMessage(TranslationsService.GetLabel(DMA.Common.Enums.Label.InitWorkOderError));
                throw new ArgumentException("is null or empty", nameof(boiId));
            }

            backOfficeInventoryId = boiId;
        }

        protected override bool IsDirty()
        {
            // Nothing loaded counts as not dirty. Otherwise the answer comes from the dirty
            // service's database check.
            return backOfficeInventory != null && inventoryIsDirtyService.IsDirtyFromDB(backOfficeInventory);
        }

        protected override async Task LoadAsync()
        {
            // Init vm data
            backOfficeInventory = await BoiSyncService.GetBackOfficeInventoryWithReport(backOfficeInventoryId);

            // A missing inventory throws, so every later step can assume backOfficeInventory is
            // set.
            if (backOfficeInventory == null)
                throw new NullReferenceException(string.Format(CultureInfo.CurrentCulture, "the inventory {0} does not exists", backOfficeInventoryId));


            // Create writing Report
            if (backOfficeInventory.Report == null)
            {
                // An inventory without a report gets one built from it and saved at once, so
                // children work on a stored report.
                backOfficeInventory.Report = reportFromBackOfficeInventoryService.CreateReport(backOfficeInventory);
                await BoiSyncService.SaveInventoryReportAsync(backOfficeInventory.Report);
            }

            // Create document for child
            currentEditingDocument.BackOfficeInventory = backOfficeInventory;

            // Whether sending is allowed depends on the loaded data, so it is checked again now
            // that loading is done.
            SendCommand.RaiseCanExecuteChanged();
        }

        protected override void SaveOrDeleteBackOfficeInventory()
        {
            if (backOfficeInventory != null)
            {
                // A dirty inventory is saved. A clean one that has a report has that report
                // deleted from storage and cleared in memory.
                if (IsDirty())
                {
                    // Task.Run(...).Wait() blocks the caller until the async save has finished,
                    // because this override is synchronous.
                    Task.Run(async () =>
                    {
                        await BoiSyncService.SaveBackOfficeInventoryAsync(backOfficeInventory);
                    }).Wait();
                }
                else if (backOfficeInventory.Report != null)
                {
                    Task.Run(async () =>
                    {
                        await BoiSyncService.DeleteInventoryReportAsync(backOfficeInventory);
                    }).Wait();
                    backOfficeInventory.Report = null;
                }
            }

            // The shared document is cleared in every case, even when nothing was loaded.
            currentEditingDocument.BackOfficeInventory = null;
        }
    }
}
