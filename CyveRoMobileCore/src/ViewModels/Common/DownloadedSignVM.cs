/*
 * Adds a signatory name to downloaded-file view models. The generic subclass also runs the
 * download of its typed file through IDownloadFileService and reports progress through State. The
 * download command sets a local flag, raises a State change, downloads, then clears the flag and
 * raises State again. Failures are shown through messageDialog instead of being thrown.
 */
using System;
using System.Threading.Tasks;
using DMA.Common.Models;
using CyveRo.Mobile.Core.Exceptions;
using CyveRo.Mobile.Core.Interfaces;
using MvvmCross.Commands;

namespace CyveRo.Mobile.Core.ViewModels.Common
{
    public abstract class DownloadedSignVM : DownloadedFileVM
    {
        private string _signatory;
        public string Signatory
        {
            get => _signatory;
            set => _signatory = value;
        }

        protected DownloadedSignVM(
            DownloadedFileMobileAbstract downloadedFileMobileAbstract,
            string signatory
        ) : base(downloadedFileMobileAbstract)
        {
            Signatory = signatory;
        }
    }

    public class DownloadedSignVM<TFile> : DownloadedSignVM
        where TFile : DownloadedFileMobileAbstract, new()
    {
        private readonly IDownloadFileService downloadFileService;
        private readonly IMessageDialog messageDialog;
        private readonly ITranslationsService translationsService;

        private MvxAsyncCommand downloadCommand;
        private bool isDownloading;

        public DownloadedSignVM(
            TFile dfile,
            string signatory,
            IDownloadFileService downloadFileService,
            IMessageDialog messageDialog,
            ITranslationsService translationsService
        ) : base(dfile, signatory)
        {
            this.downloadFileService = downloadFileService;
            this.messageDialog = messageDialog;
            this.translationsService = translationsService;

            // Taking the service's current status means a view model created mid-download starts
            // out as Downloading.
            isDownloading = this.downloadFileService.FileIsDownloading(DFile.Id);
        }

        /// <summary>
        /// Hides the base property with a typed view. Because of the as-cast, it yields null if the
        /// base holds a file of another type.
        /// </summary>
        public new TFile DFile
        {
            get => base.DFile as TFile;
            protected set => base.DFile = value;
        }

        /// <summary>
        /// Created on first access and cached.
        /// </summary>
        public override IMvxAsyncCommand DownloadCommand => downloadCommand = downloadCommand ?? new MvxAsyncCommand(DownloadFileAsync);

        /// <summary>
        /// The checks run in order, so a file already downloaded reads as Downloaded even if the
        /// flag or the service still says it is downloading.
        /// </summary>
        public override DownloadedFileState State
        {
            get
            {
                if (DFile.IsDownloaded)
                {
                    return DownloadedFileState.Downloaded;
                }

                if (isDownloading || downloadFileService.FileIsDownloading(DFile.Id))
                {
                    return DownloadedFileState.Downloading;
                }

                return DownloadedFileState.ToDownload;
            }
        }

        private async Task DownloadFileAsync(TFile file)
        {
            // A null file, an empty Id, a download already in progress or an already-downloaded
            // file all return quietly with no message.
            if (file == null || string.IsNullOrEmpty(file.Id) || downloadFileService.FileIsDownloading(file.Id) || file.IsDownloaded)
            {
                return;
            }

            try
            {
                await downloadFileService.DownloadFileAsync(file);
            }
            catch (GMException gme)
            {
                // A GMException is shown as a light message using its display text. Any other
                // exception is shown with the error title, using the inner exception's message
                // when there is one.
                messageDialog.SendLightMessage(gme.GetDisplaybleMessage());
            }
            catch (Exception e)
            {
                string error = e.InnerException == null ? e.Message : e.InnerException.Message;

                messageDialog.SendMessage(error, translationsService.GetLabel(DMA.Common.Enums.Label.ERROR_TITLE));
            }
        }

        /// <summary>
        /// With no download service, nothing happens and State is not raised. Exceptions from the
        /// download are caught in the inner call, so the flag reset below still runs for them.
        /// </summary>
        private async Task DownloadFileAsync()
        {
            if (downloadFileService != null)
            {
                isDownloading = true;
                await RaisePropertyChanged(() => State);

                await DownloadFileAsync(DFile);

                isDownloading = false;
                await RaisePropertyChanged(() => State);
            }
        }
    }
}
