/*
 * Row model for one inventory in the list, wrapping an InventoryLine and exposing its fields, a
 * status icon and which fields to show. Visibility flags ask the supplied control-info function on
 * each read with a fixed control id, and the date is converted to local time and then formatted
 * through the culture service. The list model sets the position flags and the delete command after
 * creating a row.
 */
using System;
using DMA.Common.Enums;
using CyveRo.Mobile.Core.Interfaces;
using CyveRo.Mobile.Core.Models;
using CyveRo.Mobile.Core.ViewModels.Common;

namespace CyveRo.Mobile.Core.ViewModels.BackOfficeInventories
{
    public class BackOfficeInventoryCell : ISwipeToDeleteVMLine, ILazyLoadCell
    {
        private readonly ICultureAndGlobalizationService cultureAndGlobalizationService;

        private readonly InventoryLine line;
        /// <summary>
        /// Given the control id of a field, returns its display settings; called again on every
        /// read of a visibility property, with no caching.
        /// </summary>
        private readonly Func<ControlIdentifier, ControlInfo> getControlInfoFunc;


        public static Label CodeLabelCode => Label.CodCmp;
        public string Code => line.Code;
        public string CreationDateTimeStr
        {
            get
            {
                // The stored creation date goes through the culture service twice: first to local
                // time, then to display text.
                DateTime creationDateTime = cultureAndGlobalizationService.ToLocalDateTime(line.CreationDate);
                return cultureAndGlobalizationService.DisplayDateAndTime(creationDateTime);
            }
        }
        public System.Windows.Input.ICommand DeleteCommand { get; set; }

        public string Id => line.Id;
        public bool IsEven { get; set; }
        public bool IsInError => line.IsInError;
        public bool IsLast { get; set; }
        public bool IsModified => line.IsModified;
        public bool IsToSync => line.IsToSync;
        public string ModifiedStateImg
        {
            get
            {
                if (IsModified)
                {
                    // Modified and in error gives "anthra_shield", modified without error gives
                    // "anthra_sync", and an unmodified row gets null, so no icon shows.
                    return IsInError ? "anthra_shield" : "anthra_sync";
                }

                return null;
            }
        }

        public bool ModifiedStateVisible => IsModified;
        public string Name => line.Name;
        /// <summary>
        /// Every row gets grey, whatever the line holds.
        /// </summary>
        public WorkPriorityColor Priority => WorkPriorityColor.Grey;
        public string StateName => line.State;
        public string StoreName => line.StoreName;

        public bool CanDelete()
        {
            // Swipe-to-delete is offered only for modified lines.
            return IsModified;
        }

        public bool DesignationVisible => getControlInfoFunc.Invoke(ControlIdentifier.TbDesl).Visible;
        public bool CodeVisible => getControlInfoFunc.Invoke(ControlIdentifier.TbCod).Visible;
        public bool StateLabelVisible => getControlInfoFunc.Invoke(ControlIdentifier.LbeStatut).Visible;
        public bool StoreNameVisible => getControlInfoFunc.Invoke(ControlIdentifier.LbeMag).Visible;
        public bool CreationDateVisible => getControlInfoFunc.Invoke(ControlIdentifier.LbeDte).Visible;

        public BackOfficeInventoryCell(ICultureAndGlobalizationService cultureAndGlobalizationService,
                                       Func<ControlIdentifier, ControlInfo> getControlInfoFunc,
                                       InventoryLine line)
        {
            // Arguments are checked in the order line, function, service, so with several nulls
            // the exception names the line first.
            if (line == null)
            {
                throw new ArgumentNullException(nameof(line));
            }

            if (getControlInfoFunc == null)
            {
                throw new ArgumentNullException(nameof(getControlInfoFunc));
            }

            if (cultureAndGlobalizationService == null)
            {
                throw new ArgumentNullException(nameof(cultureAndGlobalizationService));
            }

            this.cultureAndGlobalizationService = cultureAndGlobalizationService;
            this.getControlInfoFunc = getControlInfoFunc;
            this.line = line;
        }
    }
}
