/*
 * Wraps one inventory part line as a lazily loaded list cell, exposing its code, name, location
 * and reading quantity for display. A line counts as modified when it carries a report part
 * reference. Only then is the delete action shown, and the edited quantity is used instead of the
 * original. Deletion is delegated to the owning view model through deleteFunction, and visibility
 * flags are read through getControlInfoFunc on every access.
 */
using CyveRo.Mobile.Core.Interfaces;
using CyveRo.Mobile.Core.Models;
using CyveRo.Mobile.Core.ViewModels.Common;
using System;
using System.Globalization;
using System.Threading.Tasks;
using MvvmCross.Commands;

namespace CyveRo.Mobile.Core.ViewModels.BackOfficeInventories
{
    public class InventoryPartCell : ILazyLoadCell
    {
        /// <summary>
        /// Supplied by the owner, which performs the actual removal; the constructor rejects null.
        /// </summary>
        private readonly Func<InventoryPartCell, Task> deleteFunction;
        private readonly Func<DMA.Common.Enums.ControlIdentifier, ControlInfo> getControlInfoFunc;
        private IMvxAsyncCommand deleteModificationCommand;

        public InventoryPartCell(InventoryPartLine inventoryPartLine,
                                 Func<InventoryPartCell, Task> deleteFunction,
                                 Func<DMA.Common.Enums.ControlIdentifier, ControlInfo> getControlInfoFunc)
        {
            InventoryPartLine = inventoryPartLine ?? throw new ArgumentNullException(nameof(inventoryPartLine));
            this.deleteFunction = deleteFunction ?? throw new ArgumentNullException(nameof(deleteFunction));
            this.getControlInfoFunc = getControlInfoFunc;
        }

        public IMvxAsyncCommand DeleteModificationCommand
        {
            // Created on first access and reused afterwards, so bindings always receive the same
            // command instance.
            get { return deleteModificationCommand = deleteModificationCommand ?? new MvxAsyncCommand(ExecuteDeleteModification); }
        }

        public bool DeleteVisible => IsModified;

        public string Id => InventoryPartLine.Id;

        public InventoryPartLine InventoryPartLine { get; private set; }

        public bool IsEven { get; set; }

        /// <summary>
        /// The report part reference is what marks a reading as edited; RefReport exposes the same
        /// value.
        /// </summary>
        public bool IsModified => !string.IsNullOrEmpty(InventoryPartLine.RefInventoryReportPart);

        public string LocationName => InventoryPartLine.LocationName;

        public string PartCodeName => InventoryPartLine.PartCodeAndNameLabelText;

        /// <summary>
        /// For example, with original 5 and edited 3 a modified line shows 3 and an unmodified one
        /// shows 5; either may be null.
        /// </summary>
        public decimal? ReadingQuantity => IsModified ? InventoryPartLine.EditedQuantity : InventoryPartLine.OriginalQuantity;

        /// <summary>
        /// Formatted with the current culture, so 2.5 shows as "2,5" under a comma-decimal culture;
        /// no quantity gives an empty string.
        /// </summary>
        public string ReadingQuantityString => ReadingQuantity.HasValue
                ? ReadingQuantity.Value.ToString(System.Globalization.CultureInfo.CurrentCulture)
                : string.Empty;

        public string RefReport => InventoryPartLine.RefInventoryReportPart;

        private async Task ExecuteDeleteModification()
        {
            await deleteFunction(this);
        }


        #region Visibility

        public bool InventoryPartCode => getControlInfoFunc(DMA.Common.Enums.ControlIdentifier.BoInventoryPartCode).Visible;

        public bool InventoryPartDesignation => getControlInfoFunc(DMA.Common.Enums.ControlIdentifier.BoInventoryPartDesignation).Visible;

        public bool LabelInventoryPartReadingQuantity => getControlInfoFunc(DMA.Common.Enums.ControlIdentifier.BoInventoryPartReadingQuantity).Visible;

        public bool LabelInventoryPartStorageLocation => getControlInfoFunc(DMA.Common.Enums.ControlIdentifier.BoInventoryPartStorageLocation).Visible;

        /// <summary>
        /// The combined code and name label shows when either part of it is visible.
        /// </summary>
        public bool LabelPartCodeName => InventoryPartCode || InventoryPartDesignation;

        #endregion
    }
}
