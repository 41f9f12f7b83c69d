/*
 * Presents the files of a work request, choosing the list by the request's runtime type. A
 * back-office request yields downloadable file items, and an app request yields file items that
 * can be edited and deleted. Each list's visibility flag applies the same type test. Both lists
 * are rebuilt from WRequest on every read, so the view sees changes only after a property-changed
 * notification. Commands open a chosen file through the view-file service, and a delete goes
 * through the sync service before Files is raised again.
 */
using DMA.Common.Models;
using CyveRo.Mobile.Core.Interfaces;
using CyveRo.Mobile.Core.Models;
using CyveRo.Mobile.Core.ViewModels.Common;
using MvvmCross.Commands;
using MvvmCross.Logging;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CyveRo.Mobile.Core.ViewModels.WorkRequests
{
    public sealed class WorkRequestFilesViewModel : WorkRequestChildViewModel

    {
        private readonly IDownloadFileService downloadService;
        private readonly IMessageDialog messDial;
        private readonly ITranslationsService transService;
        private readonly IViewFileService viewFileService;
        private readonly IWReqSyncService wreqSyncService;

        private MvxCommand<GenFileVM> showFileCommand;
        private MvxCommand<DownloadedFileVM> viewDFileCommand;

        public WorkRequestFilesViewModel(ICheckAuthService checkAuthService, ICurrentEditingDocument currentEditingDocument, IWReqSyncService wreqSyncService, IViewFileService viewFileService, ITranslationsService transService, IMvxLogProvider mvxLogProvider, INewControlService newControlService, IDownloadFileService downloadService, IMessageDialog messDial) : base(checkAuthService, currentEditingDocument, mvxLogProvider, newControlService)
        {
            this.transService = transService;
            this.wreqSyncService = wreqSyncService;
            this.viewFileService = viewFileService;
            this.downloadService = downloadService;
            this.messDial = messDial;
        }

        /// <summary>
        /// Builds a fresh list on every read from the back-office request's Files. It is empty when
        /// the request is another type or Files is null.
        /// </summary>
        public List<DownloadedFileVM> DownloadedFiles
        {
            get
            {
                List<DownloadedFileVM> l = new List<DownloadedFileVM>();

                if (WRequest is BackOfficeWorkRequest wrb)
                {
                    if (wrb != null && wrb.Files != null)
                    {
                        // Row striping starts at true and flips after each item, so three files
                        // get IsEven true, false, true.
                        bool l_e = true;

                        foreach (WReqBackOfficeFiles f in wrb.Files)
                        {
                            l.Add(new DownloadedFileVM<WReqBackOfficeFiles>(f, downloadService, messDial, transService)
                            {
                                IsEven = l_e
                            });

                            l_e = !l_e;
                        }
                    }
                }

                return (l);
            }
        }

        public bool DownloadedFilesVisible
        {
            get
            {
                return WRequest is BackOfficeWorkRequest;
            }
        }

        /// <summary>
        /// Follows the same pattern as DownloadedFiles but reads ForeignFiles of an app request,
        /// and it is empty for any other request type.
        /// </summary>
        public List<GenFileVM> Files
        {
            get
            {
                List<GenFileVM> l = new List<GenFileVM>();

                if (WRequest is AppWorkRequest wra)
                {
                    if (wra != null && wra.ForeignFiles != null)
                    {
                        bool l_e = true;

                        foreach (WReqFile f in wra.ForeignFiles)
                        {
                            // The flag passed with the edit handler needs both an enabled view and
                            // the service's CanEditFile check. The flag passed with the delete
                            // handler depends on ViewIsEnabled alone.
                            l.Add(new GenFileVM(f, f.FileName, l_e, ExecuteEditGenFile, ViewIsEnabled && viewFileService.CanEditFile(f), ExecuteDeletePhotoAsync, ViewIsEnabled));

                            l_e = !l_e;
                        }
                    }
                }

                return (l);
            }
        }

        public bool FilesVisible
        {
            get
            {
                return WRequest is AppWorkRequest;
            }
        }

        /// <summary>
        /// Nothing on this tab has to be filled in, whatever the request type.
        /// </summary>
        public override bool Required
        {
            get
            {
                return false;
            }
        }

        public override string ViewTitle
        {
            get
            {
                return transService.GetLabel(DMA.Common.Enums.Label.CL_68_Files).ToUpper();
            }
        }

        public string PhotosLabel => transService.GetLabel(DMA.Common.Enums.Label.LAB_7_24_Photos);

        public IMvxCommand ShowFileCommand
        {
            get
            {
                // The command is created on first read and the same instance is returned
                // afterwards.
                showFileCommand = showFileCommand ?? new MvxCommand<GenFileVM>(ExecuteViewGenFile);

                return showFileCommand;
            }
        }

        public IMvxCommand ViewDowloadedFileCommand
        {
            get
            {
                viewDFileCommand = viewDFileCommand ?? new MvxCommand<DownloadedFileVM>(ExecuteViewDownloadedFile);

                return viewDFileCommand;
            }
        }

        /// <summary>
        /// Serves as the delete callback for each file item built in Files. A file that is not a
        /// WReqFile reaches the sync service as null because of the as cast.
        /// </summary>
        private async Task ExecuteDeletePhotoAsync(FileMobileAbstract file)
        {
            if (WRequest != null && file != null)
            {
                await wreqSyncService.DeletePhotoAsync(AppWRequest, file as WReqFile);
                // Files is recomputed on each read, so this notification is what makes the view
                // pick up the list without the deleted file.
                await RaisePropertyChanged(() => Files);
            }
        }

        private void ExecuteEditGenFile(FileMobileAbstract f)
        {
            if (f != null)
                viewFileService.EditFile(f);
        }

        private void ExecuteViewDownloadedFile(DownloadedFileVM f)
        {
            // Only files already downloaded are opened. Tapping any other item, or passing a null
            // item, does nothing.
            if (f != null && f.DFile != null && f.DFile.IsDownloaded)
                viewFileService.ViewFile(f.DFile);
        }

        private void ExecuteViewGenFile(GenFileVM f)
        {
            // Opens the file item's underlying file and ignores a null item or an item without a
            // file.
            if (f != null && f.GenFile != null)
                viewFileService.ViewFile(f.GenFile);
        }
    }
}
