/*
 * Lists the files attached to the current asset as rows that can be downloaded, and opens a chosen
 * row through the file viewer service. The rows are built from the asset inherited from
 * AssetChildViewModel the first time Files is read. Each row wraps the download, dialog and
 * translation services, and the list is then kept for the life of the view model. The view-file
 * command is also created once, on first access, and ignores rows that have no file yet.
 */
using CyveRo.Mobile.Core.Interfaces;
using CyveRo.Mobile.Core.Models;
using CyveRo.Mobile.Core.ViewModels.Common;
using MvvmCross.Commands;
using MvvmCross.Logging;
using System;
using System.Collections.Generic;

namespace CyveRo.Mobile.Core.ViewModels.Assets
{
    public class AssetFileViewModel : AssetChildViewModel
    {
        /// <summary>
        /// Backing field for ViewFileCommand, filled the first time that property is read.
        /// </summary>
        public MvxCommand<DownloadedFileVM> viewFileCommand;

        private readonly IDownloadFileService downloadFileService;
        private readonly IMessageDialog messageDialog;
        private readonly ITranslationsService translationsService;
        private readonly IViewFileService viewFileService;

        private List<DownloadedFileVM<BackOfficeAssetFile>> files;

        public AssetFileViewModel(ICheckAuthService checkAuthService, IMvxLogProvider mvxLogProvider,
                                INewControlService newControlService, ICurrentEditingDocument currentEditingDocument,
                                ITranslationsService translationsService, IDownloadFileService downloadFileService, IMessageDialog messageDialog,
                                IViewFileService viewFileService) :
            base(checkAuthService, mvxLogProvider, newControlService, currentEditingDocument)
        {
            this.translationsService = translationsService;
            this.downloadFileService = downloadFileService;
            this.messageDialog = messageDialog;
            this.viewFileService = viewFileService;
        }


        public List<DownloadedFileVM<BackOfficeAssetFile>> Files
        {
            get
            {
                // Once built, the cached list is returned as it is, so later changes to the
                // asset's files do not show up here.
                if (files != null) return files;
                files = new List<DownloadedFileVM<BackOfficeAssetFile>>();
                // With no asset, or an asset with no files, the cached list stays empty rather
                // than null.
                if (Asset?.Files != null)
                {
                    // Rows alternate IsEven starting with true, so three files get true, false,
                    // true.
                    bool IsEven = true;
                    foreach (var f in Asset.Files)
                    {
                        files.Add(new DownloadedFileVM<BackOfficeAssetFile>(f, downloadFileService, messageDialog, translationsService) { IsEven = IsEven });
                        IsEven = !IsEven;
                    }
                }
                return files;
            }
        }

        /// <summary>
        /// Marks this child as optional.
        /// </summary>
        public override bool Required => false;

        public IMvxCommand<DownloadedFileVM> ViewFileCommand
        {
            get
            {
                // The same command instance is returned on every later read.
                viewFileCommand = viewFileCommand ?? new MvxCommand<DownloadedFileVM>(ViewFile);
                return viewFileCommand;
            }
        }

        public override string ViewTitle => translationsService.GetLabel(DMA.Common.Enums.Label.Document).ToUpper();

        private void ViewFile(DownloadedFileVM file)
        {
            // A null row, or a row whose DFile is null, is ignored, so the viewer is only called
            // with an actual file.
            if (file?.DFile != null)
                viewFileService.ViewFile(file.DFile);
        }
    }
}
