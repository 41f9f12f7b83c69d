/*
 * Turns one work request list line into display-ready values for a list cell. It replaces null
 * text with empty strings, decides which rows and icons appear, and allows deletion only for lines
 * whose object type matches AppWorkRequest. The abstract base below lets work request child
 * screens reach the request being edited by looking it up by WorkRequestId in the shared current
 * editing document. WorkRequestId must therefore be set before WRequest or AppWRequest is read.
 */
using DMA.Common;
using DMA.Common.Enums;
using CyveRo.Mobile.Core.Helpers;
using CyveRo.Mobile.Core.Interfaces;
using CyveRo.Mobile.Core.Models;
using CyveRo.Mobile.Core.ViewModels.Common;
using System;
using System.Windows.Input;

namespace CyveRo.Mobile.Core.ViewModels.WorkRequests
{
    public class WorkRequestCell : ISwipeToDeleteVMLine, IBaseVMLine, ILazyLoadCell
    {
        private readonly ICultureAndGlobalizationService cultureAndGlobalizationService;
        private readonly IBackOfficeParametersService backOfficeParametersService;
        private readonly WorkRequestLine line;

        public WorkRequestCell(ICultureAndGlobalizationService cultureAndGlobalizationService, IBackOfficeParametersService backOfficeParametersService, WorkRequestLine line)
        {
            if (line == null) throw new ArgumentNullException(nameof(line));
            if (cultureAndGlobalizationService == null) throw new ArgumentNullException(nameof(cultureAndGlobalizationService));

            this.line = line;
            this.cultureAndGlobalizationService = cultureAndGlobalizationService;
            this.backOfficeParametersService = backOfficeParametersService;
        }

        public Label AssetLabelCode => Label.APPWR_AssetCode;

        public Label CodeLabelCode => Label.APPWR_Code;

        public Label TypeLabelCode => Label.APPWR_WRType;

        public Label RecipientLabelCode => Label.APPWR_Recipient;

        public string AssetCode => line.Asset ?? string.Empty;

        public string RefRecipient => line.RefRecipient ?? string.Empty;

        public WorkPriorityColor CellSideColor => line.CellSideColor;

        public string Code => line.Code ?? string.Empty;

        /// <summary>
        /// A null result from the date formatter is shown as an empty string.
        /// </summary>
        public string CreationDate => cultureAndGlobalizationService.DisplayDateAndTime(line.CreationDateUtc) ?? string.Empty;

        public bool HasFile => line.TotalFiles > 0;

        public string Id => line.Id;

        public bool IsInError => line.IsInError;

        public bool IsToSync => line.IsToSync;

        public string BodyId => line.RefBody;

        public string StateLabel => line.StateLabel ?? string.Empty;

        public string Title => line.Title ?? string.Empty;

        /// <summary>
        /// Unlike the other text properties, a missing type label shows the shared placeholder
        /// instead of an empty string.
        /// </summary>
        public string TypeLabel => !string.IsNullOrEmpty(line.TypeLabel) ? line.TypeLabel : StringHelper.EmptyPlaceHolder;

        public string WorkOrderCode => line.WorkOrderCode ?? string.Empty;

        public string WorkOrderState => line.WorkOrderState ?? string.Empty;

        public string WorkRequestType => line.ObjectType;

        /// <summary>
        /// This is the simple type name. The sync icon, its visibility and deletion all depend on
        /// each line's ObjectType being equal to it.
        /// </summary>
        private static readonly string WorkRequestObjectType = typeof(AppWorkRequest).Name;

        /// <summary>
        /// A line with no files is never counted as fully downloaded. For example, 3 of 3 gives
        /// true, 2 of 3 gives false and 0 of 0 gives false.
        /// </summary>
        public bool AllFileDownloaded => line.TotalFiles > 0 && line.DownloadedFiles == line.TotalFiles;

        public bool AssetLineVisible => !string.IsNullOrEmpty(AssetCode);

        /// <summary>
        /// Because of short-circuit evaluation, the back-office parameters are only read when the
        /// line has a recipient.
        /// </summary>
        public bool RecipientLineVisible
            => !string.IsNullOrEmpty(RefRecipient)
            && backOfficeParametersService.GetWorkRequestsParameters().DisplayRecipient;

        public bool CodeLineVisible => !string.IsNullOrEmpty(Code) || !string.IsNullOrEmpty(WorkOrderCode);

        public ICommand DeleteCommand { get; set; }

        public string ErrorSyncImg
        {
            get
            {
                // Pending sync takes precedence over error, so a line that is both to sync and in
                // error shows the sync icon. Lines of any other object type get no icon.
                if (WorkRequestType == WorkRequestObjectType)
                {
                    if (IsToSync) return "anthra_sync_plus";
                    else if (IsInError) return "anthra_shield_plus";
                    else return "anthra_modif_plus";
                }
                else return null;
            }
        }

        public bool ErrorSyncStateVisible => WorkRequestObjectType == WorkRequestType;

        public string FileImg
        {
            get
            {
                if (HasFile)
                {
                    // With 3 files and 3 downloaded this gives the document icon. With 3 files and
                    // 1 downloaded it gives the download icon.
                    return AllFileDownloaded ? "anthra_doc" : "anthra_dl";
                }
                else return null;
            }
        }

        public bool FileStateVisible => HasFile;

        public bool IsEven { get; set; }

        public bool IsLast { get; set; }

        public bool StateLineVisible => !string.IsNullOrEmpty(StateLabel) || !string.IsNullOrEmpty(WorkOrderState);

        /// <summary>
        /// Uses the same type test as ErrorSyncStateVisible, so only AppWorkRequest lines can be
        /// swiped away.
        /// </summary>
        public bool CanDelete()
        {
            return WorkRequestType == WorkRequestObjectType;
        }
    }

    public abstract class WorkRequestChildViewModel : ChildViewModel
    {
        protected WorkRequestChildViewModel(ICheckAuthService checkAuthService, ICurrentEditingDocument currentEditingDocument, MvvmCross.Logging.IMvxLogProvider mvxLogProvider, INewControlService newControlService) : base(checkAuthService, mvxLogProvider, newControlService)
        {
            CurrentEditingDocument = currentEditingDocument;
        }

        public string WorkRequestId { get; set; }

        /// <summary>
        /// This is null when the edited request is a different subclass of the abstract model.
        /// </summary>
        public AppWorkRequest AppWRequest => WRequest as AppWorkRequest;

        /// <summary>
        /// Hides the base property with a narrower type. The getter returns null when the parent is
        /// not an IWorkRequestViewModel.
        /// </summary>
        public new IWorkRequestViewModel ParentViewModel
        {
            get => base.ParentViewModel as IWorkRequestViewModel;

            set => base.ParentViewModel = value;
        }

        /// <summary>
        /// The request is looked up in the shared document on every read, so it always reflects the
        /// current WorkRequestId.
        /// </summary>
        public DMA.Common.ModelsAbstractClass.AppWorkRequestMobileAbstract<WRNewWorkRequestRecipient> WRequest => CurrentEditingDocument.WorkRequests[WorkRequestId];

        protected ICurrentEditingDocument CurrentEditingDocument { get; private set; }
    }
}
