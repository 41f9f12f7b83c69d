/*
 * Drives a work order's files screen, listing the work order's downloadable files and the work
 * report's photos, with commands to take, edit, delete and open them. WOrder and WReport come from
 * the inherited base class, and both lists are rebuilt on every read from them. Adding or deleting
 * a photo goes through workOrderService first, then raises a change notification on Photos so the
 * view re-reads the list, and finally calls SetSyncWanted. The command objects are created on
 * first access and reused after that.
 */
using CyveRo.Mobile.Core.Interfaces;
using CyveRo.Mobile.Core.Models;
using CyveRo.Mobile.Core.ViewModels.Common;
using DMA.Common;
using DMA.Common.Enums;
using DMA.Common.Models;
using MvvmCross.Commands;
using MvvmCross.Logging;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CyveRo.Mobile.Core.ViewModels.WorkOrders
{
    public class WorkOrderFilesViewModel : WorkOrderChildViewModel
    {
        #region Constructor

        public WorkOrderFilesViewModel(ICheckAuthService checkAuthService
            , ICurrentEditingDocument currentEditingDocument
            , IDownloadFileService downloadService
            , ITranslationsService transService
            , IWorkOrderService workOrderService
            , IMessageDialog messDial
            , IViewFileService viewFileService
            , IAddPhotoService addPhotoService
            , IMvxLogProvider mvxLogProvider
            , INewControlService newControlService)
            : base(checkAuthService
                  , currentEditingDocument
                  , mvxLogProvider
                  , newControlService)
        {
            this.downloadService = downloadService;
            this.transService = transService;
            this.workOrderService = workOrderService;
            this.messDial = messDial;
            this.viewFileService = viewFileService;
            this.addPhotoService = addPhotoService;
        }

        #endregion Constructor

        #region Variables

        private readonly IAddPhotoService addPhotoService;
        private readonly IDownloadFileService downloadService;
        private readonly IMessageDialog messDial;
        private readonly ITranslationsService transService;
        private readonly IViewFileService viewFileService;
        private readonly IWorkOrderService workOrderService;
        private MvxAsyncCommand takePhotoCommand;
        private MvxCommand<DownloadedFileVM<WOFile>> viewDFileCommand;
        private MvxCommand<GenFileVM> viewFileCommand;

        #endregion Variables

        #region Properties

        /// <summary>
        /// Builds a new list on each read, so callers get fresh item objects every time. A null
        /// WOrder or null Files yields an empty list. IsEven alternates for row styling, so three
        /// files get true, false, true.
        /// </summary>
        public List<DownloadedFileVM<WOFile>> Files
        {
            get
            {
                List<DownloadedFileVM<WOFile>> list = new List<DownloadedFileVM<WOFile>>();

                if (WOrder != null && WOrder.Files != null)
                {
                    bool isEven = true;
                    foreach (WOFile file in WOrder.Files)
                    {
                        list.Add(new DownloadedFileVM<WOFile>(file, downloadService, messDial, transService)
                        {
                            IsEven = isEven
                        });
                        isEven = !isEven;
                    }
                }

                return list;
            }
        }

        public List<GenFileVM> Photos
        {
            get
            {
                List<GenFileVM> list = new List<GenFileVM>();

                // Same pattern as Files, but over the work report's WRFile entries instead of the
                // work order's files.
                if (WReport != null && WReport.Files != null)
                {
                    bool isEven = true;
                    foreach (WRFile file in WReport.Files)
                    {
                        // Each photo item is given delegates back into this view model for editing
                        // and deleting. Whether editing is allowed is decided per file by
                        // viewFileService.CanEditFile.
                        list.Add(new GenFileVM(file
                            , file.FileName
                            , isEven
                            , new Action<FileMobileAbstract>(ExecuteEditPhoto)
                            , viewFileService.CanEditFile(file)
                            , new Func<FileMobileAbstract, Task>(ExecuteDeletePhotoAsync)
                            , true));
                        isEven = !isEven;
                    }
                }

                return list;
            }
        }

        public bool ShootingEnabled
        {
            get
            {
                // Shooting requires both the view-wide ViewIsEnabled flag and the TakePhoto
                // control info for the work order's body to be enabled.
                ControlInfo ci = NewControlService.GetControlInfoForBody(ControlIdentifier.TakePhoto, WOrder.RefBody);
                return ViewIsEnabled && ci.Enabled;
            }
        }

        #endregion Properties

        /// <summary>
        /// Every label is looked up through the translation service and upper-cased before display.
        /// </summary>
        public string ButtonPhotoLabel => transService.GetLabel(Label.Prendere_Foto).ToUpper();
        public string FilesLabel => transService.GetLabel(Label.Files).ToUpper();
        public string PhotosLabel => transService.GetLabel(Label.Foto).ToUpper();
        public override string ViewTitle => transService.GetLabel(Label.Files).ToUpper();

        #region Commands

        public IMvxCommand TakePhotoCommand
        {
            get
            {
                // The ?? operator creates the command only once. Later reads return that same
                // cached instance, and the other two command properties below follow the same
                // pattern.
                takePhotoCommand = takePhotoCommand ?? new MvxAsyncCommand(ExecuteAddPhotoAsync);
                return takePhotoCommand;
            }
        }

        public IMvxCommand ViewDowloadedFileCommand
        {
            get
            {
                viewDFileCommand = viewDFileCommand ?? new MvxCommand<DownloadedFileVM<WOFile>>(ExecuteViewDownloadedFile);
                return viewDFileCommand;
            }
        }

        public IMvxCommand ViewGenFileCommand
        {
            get
            {
                viewFileCommand = viewFileCommand ?? new MvxCommand<GenFileVM>(ExecuteViewGenFile);
                return viewFileCommand;
            }
        }

        private async Task ExecuteAddPhotoAsync()
        {
            // The steps run in order: capture the photo bytes, store them as a JPEG in the report,
            // then raise the notification so the rebuilt Photos list includes the new item, then
            // flag that a sync is wanted.
            byte[] bytes = await addPhotoService.AddPhotoAsync();
            await workOrderService.AddJpegAsync(WReport, bytes);
            await RaisePropertyChanged(() => Photos);
            SetSyncWanted();
        }

        private async Task ExecuteDeletePhotoAsync(FileMobileAbstract f)
        {
            // Does nothing when either the item or the report is null. The item is cast with as,
            // so anything that is not a WRFile reaches DeletePhotoAsync as null.
            if (f != null && WReport != null)
            {
                await workOrderService.DeletePhotoAsync(WReport, f as WRFile);
                await RaisePropertyChanged(() => Photos);
                SetSyncWanted();
            }
        }

        private void ExecuteEditPhoto(FileMobileAbstract f)
        {
            if (f != null)
                viewFileService.EditFile(f);
        }

        private void ExecuteViewDownloadedFile(DownloadedFileVM<WOFile> f)
        {
            // Only files whose DFile reports IsDownloaded are opened. In every other case the
            // command is silently ignored.
            if (f != null && f.DFile != null && f.DFile.IsDownloaded)
                viewFileService.ViewFile(f.DFile);
        }

        private void ExecuteViewGenFile(GenFileVM f)
        {
            // Opens the wrapped file of a photo item. A null item or a null GenFile is ignored.
            if (f != null && f.GenFile != null)
                viewFileService.ViewFile(f.GenFile);
        }

        #endregion Commands
    }
}
