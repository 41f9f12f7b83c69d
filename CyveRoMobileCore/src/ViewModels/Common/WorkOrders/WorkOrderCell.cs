/*
 * Read-only list cell that wraps one WorkOrderLine and turns its data into labels, icon names and
 * visibility flags for display. The constructor rejects a null line or culture service. The
 * displayTime flag chooses between showing the due start as a date and time or as a date only.
 * CanDelete allows deletion only of lines that are modified or waiting for sync.
 */
using System;
using System.Windows.Input;
using DMA.Common.Enums;
using CyveRo.Mobile.Core.Exceptions;
using CyveRo.Mobile.Core.Interfaces;
using CyveRo.Mobile.Core.Models;
using DMA.Common.Enums;
using DMA.Common.Interfaces;

namespace CyveRo.Mobile.Core.ViewModels.Common.WorkOrders
{
    public class WorkOrderCell : ISwipeToDeleteVMLine, IBaseVMLine, ILazyLoadCell
    {
        private readonly ICultureAndGlobalizationService cultureAndGlobalizationService;
        private readonly WorkOrderLine line;
        private bool displayTime;

        /// <summary>
        /// Computed once per type and compared with line.ObjectType to mark app-created work
        /// orders.
        /// </summary>
        private static readonly string AppWorkOrderObjectType = typeof(AppWorkOrder).Name;

        public WorkOrderCell(ICultureAndGlobalizationService cultureAndGlobalizationService, WorkOrderLine line, bool displayTime)
        {
            if (line == null)
                throw new ArgumentNullException("line");

            if (cultureAndGlobalizationService == null)
                throw new ArgumentNullException(nameof(cultureAndGlobalizationService));

            this.line = line;
            this.cultureAndGlobalizationService = cultureAndGlobalizationService;
            this.displayTime = displayTime;
        }

        /// <summary>
        /// This needs at least one file, so a line with TotalFiles = 0 is never reported as fully
        /// downloaded.
        /// </summary>
        public bool AllFileDownloaded => line.TotalFiles > 0 && line.DownloadedFiles == line.TotalFiles;

        public string AssetLabel => line.Asset;

        public string AssetPlace => line.AssetPlace;

        public string BodyId => line.BodyId ?? string.Empty;

        public string Code => line.Code;

        public Label CodeLabelCode => Label.ElCommonNumOt;

        public ICommand DeleteCommand { get; set; }

        /// <summary>
        /// With displayTime, the stored value is converted to local time and shown with its time.
        /// Otherwise the current time of day is added to the stored value before conversion, and
        /// only the date is shown. The shown date can therefore move when the conversion crosses
        /// midnight.
        /// </summary>
        public string DueStartDateTimeStr
        {
            get
            {
                if (displayTime)
                {
                    DateTime localTime = cultureAndGlobalizationService.ToLocalDateTime(line.DueStartDateTime);
                    return cultureAndGlobalizationService.DisplayDateAndTime(localTime);
                }
                else
                {
                    DateTime nowTime = cultureAndGlobalizationService.GetDateTimeNow();
                    DateTime tmpTime = line.DueStartDateTime.Add(nowTime.TimeOfDay);
                    tmpTime = cultureAndGlobalizationService.ToLocalDateTime(tmpTime);
                    string dueStartTime = cultureAndGlobalizationService.DisplayDate(tmpTime);
                    return dueStartTime;
                }
            }
        }

        /// <summary>
        /// Returns null when there are no files. Otherwise it returns one of two icon names,
        /// depending on whether every file is downloaded.
        /// </summary>
        public string FileStateImg
        {
            get
            {
                if (HasFile)
                {
                    return AllFileDownloaded ? "anthra_doc" : "anthra_dl";
                }
                return null;
            }
        }

        public bool FileStateVisible => HasFile;

        public bool HasFile => line.TotalFiles > 0;

        public string Id => line.Id;

        public bool IsAppWorkOrder => line.ObjectType == WorkOrderCell.AppWorkOrderObjectType;

        public bool IsEven { get; set; }

        public bool IsInError => line.IsInError;

        public bool IsLast { get; set; }

        public bool IsModified => line.IsModified;

        public bool IsToSync => line.IsToSync;

        public bool CustomCellVisibility { get; set; }

        /// <summary>
        /// To-sync takes precedence over in-error, which takes precedence over plain modified, and
        /// app work orders get a "_plus" suffix. For example, modified, not to sync, in error and
        /// app-created gives "anthra_shield_plus". An unmodified line gives null.
        /// </summary>
        public string ModifiedStateImg
        {
            get
            {
                if (IsModified)
                {
                    string modifiedStateImg = IsToSync ? "anthra_sync" : IsInError ? "anthra_shield" : "anthra_modif";
                    if (IsAppWorkOrder) modifiedStateImg += "_plus";
                    return modifiedStateImg;
                }
                return null;
            }
        }

        public bool ModifiedStateVisible => IsModified;

        public WorkPriorityColor Priority => line.Priority;

        public string StateLabel => line.State;

        public string Title => line.Title;

        public string TypeLabel => line.WorkType;

        public static Label TypeLabelCode => Label.ElCommonType;

        /// <summary>
        /// Lines that are neither modified nor waiting for sync cannot be swiped away.
        /// </summary>
        public bool CanDelete()
        {
            return this.IsModified || this.IsToSync;
        }
    }
}
