/*
 * Provides the bindable header data for one back-office inventory: its code, name, store, creation
 * date and report state, plus labels and per-control visibility and enabled flags. Display values
 * fall back to StringHelper.EmptyPlaceHolder when the inventory or a field is missing. The
 * inventory state list is loaded once from boiSyncService and cached, and State reads and writes
 * Report.RefState against that cache. Changing State notifies the view and then the parent. The
 * visibility and enabled flags come from NewControlService for the inventory's body or shared
 * data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CyveRo.Mobile.Core.Helpers;
using CyveRo.Mobile.Core.Interfaces;
using CyveRo.Mobile.Core.Models;
using CyveRo.Mobile.Core.ViewModels.Common;
using MvvmCross.Commands;
using MvvmCross.Logging;
using MvvmCross.Plugin.Messenger;
using DMA.Common;
using DMA.Common.Enums;

namespace CyveRo.Mobile.Core.ViewModels.BackOfficeInventories
{
    public class BackOfficeInventoryInfoViewModel : BackOfficeInventoryChildViewModel
    {
        private readonly IBackOfficeParametersService backOfficeParametersService;
        private readonly IBoiSyncService boiSyncService;
        private readonly ICultureAndGlobalizationService cultureAndGlobalizationService;
        private readonly ITranslationsService transService;
        /// <summary>
        /// Cache of selectable states, shared by State and States; it stays null until either
        /// property first reads it, then is reused for the view model's lifetime.
        /// </summary>
        private List<InventoryState> states = null;

        public BackOfficeInventoryInfoViewModel(ICheckAuthService checkAuthService,
                                                ICurrentEditingDocument currentEditingDocument,
                                                ITranslationsService transService,
                                                IBoiSyncService boiSyncService,
                                                ICultureAndGlobalizationService cultureAndGlobalizationService,
                                                IBackOfficeParametersService backOfficeParametersService,
                                                IMvxLogProvider mvxLogProvider,
                                                INewControlService newControlService)
                                                : base(checkAuthService,
                                                       currentEditingDocument,
                                                       mvxLogProvider,
                                                       newControlService)
        {
            this.transService = transService;
            this.boiSyncService = boiSyncService;
            this.cultureAndGlobalizationService = cultureAndGlobalizationService;
            this.backOfficeParametersService = backOfficeParametersService;
        }

        #region Properties

        /// <summary>
        /// Both null and empty codes show the placeholder.
        /// </summary>
        public string Code => !string.IsNullOrEmpty(BackOfficeInventory?.Code) ? BackOfficeInventory.Code : StringHelper.EmptyPlaceHolder;

        public string CreationDate
        {
            get
            {
                // With no inventory loaded, the current time is displayed instead of a creation
                // date.
                DateTimeOffset date = BackOfficeInventory != null ? BackOfficeInventory.CreationDate : cultureAndGlobalizationService.GetDateTimeOffsetNow();
                return cultureAndGlobalizationService.DisplayDateAndTime(date);
            }
        }

        public string Name => !string.IsNullOrEmpty(BackOfficeInventory?.Name) ? BackOfficeInventory.Name : StringHelper.EmptyPlaceHolder;

        public override bool Required => false;

        /// <summary>
        /// Sentinel shown when no real state applies; the code compares it by Id rather than by
        /// reference, and the setter turns it back into an empty RefState.
        /// </summary>
        private static readonly InventoryState EmptyState = new InventoryState { Id = "ABCD"};

        public InventoryState State
        {
            get
            {
                // No report, or a report with no state reference, yields the sentinel rather than
                // null, so bindings always get an object.
                if (Report == null || String.IsNullOrEmpty(Report.RefState))
                    return EmptyState;

                // On first use this goes through States, which fetches the list from
                // boiSyncService; later reads reuse the cached list.
                states = states ?? States;

                // A RefState that matches no loaded state (for example a state removed since the
                // report was saved) also falls back to the sentinel.
                return states.FirstOrDefault(x => x.Id == Report.RefState) ?? EmptyState;
            }
            set
            {
                if (Report != null)
                {
                    // Selecting null or the sentinel stores an empty string, which the getter maps
                    // back to the sentinel; selecting a state with Id "S1" stores "S1".
                    Report.RefState = value != null && value.Id != EmptyState.Id ? value.Id : string.Empty;
                    RaisePropertyChanged(() => State);
                    // Runs after the change notification so the parent recomputes from the already
                    // updated report.
                    ParentNeedUpdate();
                }
            }
        }

        public List<InventoryState> States
        {
            get
            {
                states = states ?? boiSyncService.GetStates();
                // Each read returns a new copy, so a caller that edits the returned list does not
                // change the cache.
                List<InventoryState> tempList = new List<InventoryState>();
                tempList.AddRange(states);

                return tempList;
            }
        }

        public string StoreName
        {
            get
            {
                // Unlike Code and Name, only a null store name gets the placeholder; an empty
                // string is shown as is.
                return (BackOfficeInventory == null)
                    ? StringHelper.EmptyPlaceHolder
                    : (BackOfficeInventory.StoreName ?? StringHelper.EmptyPlaceHolder);
            }
        }

        public string Title
        {
            get
            {
                // Same value as Name, except that an empty name is kept rather than replaced by
                // the placeholder.
                return (BackOfficeInventory == null)
                    ? StringHelper.EmptyPlaceHolder
                    : (BackOfficeInventory.Name ?? StringHelper.EmptyPlaceHolder);
            }
        }

        public override string ViewTitle => transService.GetLabel(Label.GmaoBoInventoryInformation).ToUpper();

        #endregion

        public string CodeLabel => transService.GetLabel(Label.BarCode);

        public string CreationDateLabel => transService.GetLabel(Label.GmaoBoInventoryIdCreatedAt);

        public string InfoLabel => transService.GetLabel(Label.GmaoBoInventoryInformation);

        public string NameLabel => transService.GetLabel(Label.GmaoBoInventoryName);

        public string StateLabel => transService.GetLabel(Label.GmaoBoInventoryState);

        public string StoreLabel => transService.GetLabel(Label.GmaoBoInventoryCbStore);

        /// <summary>
        /// Editing is allowed only when the whole view is enabled and the state control is enabled
        /// for this inventory's body or shared data.
        /// </summary>
        public bool StateEnabled => ViewIsEnabled &&
            NewControlService.GetControlInfoForBodyOrShared(ControlIdentifier.BoInventoryState,
                BackOfficeInventory.BodyId, BackOfficeInventory.SharedData).Enabled;

        /// <summary>
        /// Reports the requirement only while no real state is chosen, so the marker clears once a
        /// state is picked.
        /// </summary>
        public bool StateRequired => State.Id == EmptyState.Id &&
            NewControlService.IsRequired(ControlIdentifier.BoInventoryState);

        #region Visibility

        public bool CodeVisible => NewControlService.GetControlInfoForBodyOrShared(ControlIdentifier.BoInventoryBarCode,
            BackOfficeInventory.BodyId, BackOfficeInventory.SharedData).Visible;

        public bool CreationDateVisible => NewControlService.GetControlInfoForBodyOrShared(ControlIdentifier.BoInventoryIdCreatedAt,
            BackOfficeInventory.BodyId, BackOfficeInventory.SharedData).Visible;

        public bool DesignationVisible => NewControlService.GetControlInfoForBodyOrShared(ControlIdentifier.BoInventoryName,
            BackOfficeInventory.BodyId, BackOfficeInventory.SharedData).Visible;


        /// <summary>
        /// The state row also needs the inventories parameter DisplayState, so a control set to
        /// visible can still be hidden globally.
        /// </summary>
        public bool StateVisible => NewControlService.GetControlInfoForBodyOrShared(ControlIdentifier.BoInventoryState,
            BackOfficeInventory.BodyId, BackOfficeInventory.SharedData).Visible
                && backOfficeParametersService.GetInventoriesParameters().DisplayState;


        /// <summary>
        /// Driven by the BoInventoryCatalogDesignation control entry.
        /// </summary>
        public bool StorageLocationVisible => NewControlService.GetControlInfoForBodyOrShared(ControlIdentifier.BoInventoryCatalogDesignation,
            BackOfficeInventory.BodyId, BackOfficeInventory.SharedData).Visible;

        #endregion
    }
}
