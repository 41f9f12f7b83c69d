using DMA.Common.Enums;
using DMA.Common.Models;
using CyveRo.Mobile.Core.Exceptions;
using CyveRo.Mobile.Core.Interfaces;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using System;
using System.Threading.Tasks;

namespace CyveRo.Mobile.Core.ViewModels.Common
{
    public abstract class DownloadedFileVM : MvxNotifyPropertyChanged, IBaseVMLine
    {
        protected DownloadedFileVM(DownloadedFileMobileAbstract downloadedFileMobileAbstract)
        {
            DFile = downloadedFileMobileAbstract;
            IsEven = false;
            IsLast = false;
        }

        public DownloadedFileMobileAbstract DFile { get; protected set; }

        public bool IsEven { get; set; }

        public bool IsLast { get; set; }

        public abstract DownloadedFileState State { get; }

        public abstract IMvxAsyncCommand DownloadCommand { get; }
    }

    public class DownloadedFileVM<TFile> : DownloadedFileVM
        where TFile : DownloadedFileMobileAbstract, new()
    {
        #region fields

        private readonly IDownloadFileService downloadFileService;
        private readonly IMessageDialog messageDialog;
        private readonly ITranslationsService translationsService;
        private MvxAsyncCommand downloadCommand;
        private bool isDownloading;

        #endregion fields

        #region constructors

        public DownloadedFileVM(
            TFile dfile,
            IDownloadFileService downloadFileService,
            IMessageDialog messageDialog,
            ITranslationsService translationsService
            ) : base(dfile)
        {
            this.downloadFileService = downloadFileService;
            this.messageDialog = messageDialog;
            this.translationsService = translationsService;
            // The flag is seeded from the service so that a row built while its file is already
            // downloading shows Downloading.
            isDownloading = this.downloadFileService.FileIsDownloading(DFile.Id);
        }
        #endregion constructors

        #region Properties

        public new TFile DFile
        {
            get
            {
                // Casts the base file back to TFile. The constructor always stores a TFile; a
                // non-TFile set through the base property would read as null.
                return base.DFile as TFile;
            }
            protected set
            {
                base.DFile = value;
            }
        }

        public override IMvxAsyncCommand DownloadCommand
        {
            get
            {
                // The command is created on first access and reused afterwards.
                downloadCommand = downloadCommand ?? new MvxAsyncCommand(ExecuteDownload);
                return downloadCommand;
            }
        }

        public override DownloadedFileState State
        {
            get
            {
                if (DFile.IsDownloaded)
                    return DownloadedFileState.Downloaded;
                // The local flag covers the moment before the service reports the file as
                // downloading. Checking the service as well also catches a download started
                // elsewhere.
                if (isDownloading || downloadFileService.FileIsDownloading(DFile.Id))
                    return DownloadedFileState.Downloading;
                return DownloadedFileState.ToDownload;
            }
        }

        #endregion Properties

        #region Methods

        private async Task DownloadFileAsync(TFile f)
        {
            // Null files, empty Ids, files the service already reports as downloading and files
            // already downloaded are skipped, so a repeated tap does not start a second download.
            if (f != null && !string.IsNullOrEmpty(f.Id)
                && !downloadFileService.FileIsDownloading(f.Id)
                && !f.IsDownloaded)
            {
                try
                {
                    await downloadFileService.DownloadFileAsync(f);
                }
                catch (GMException gmex)
                {
                    messageDialog.SendLightMessage(gmex.GetDisplaybleMessage());
                }
                catch (Exception ex)
                {
                    // Other failures show the inner exception's message when there is one, so a
                    // wrapped error shows its cause, under a translated error title.
                    string errMess = ex.InnerException != null ? ex.InnerException.Message : ex.Message;
                    messageDialog.SendMessage(errMess, translationsService.GetLabel(Label.pakJalsarioError));
                }
            }
        }

        private async Task ExecuteDownload()
        {
            if (downloadFileService != null)
            {
                // Setting the flag and raising State before awaiting lets the row show Downloading
                // at once. The flag is cleared afterwards even when the download fails, because
                // DownloadFileAsync catches exceptions from the download.
                isDownloading = true;
                await RaisePropertyChanged(() => State);
                await DownloadFileAsync(DFile);

                isDownloading = false;
                await RaisePropertyChanged(() => State);
            }
        }

        #endregion Methods
    }
}
