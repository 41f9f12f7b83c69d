/*
 * Shows and collects signatures for the current work order: those the back office expects, those
 * already taken on the device, and the file path of the signature being previewed. Taking or
 * deleting a signature goes through the work order service, then raises TakenSignatures, marks the
 * document for sync and refreshes the preview path, in that order. Signatures and TakenSignatures
 * are rebuilt from WOrder on every read and alternate IsEven for row striping. LastSignFileName is
 * the shared preview state, set by the view commands and by ShowLastSignature whenever the parent
 * view appears.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using DMA.Common.Enums;
using DMA.Common.Models;
using CyveRo.Mobile.Core.Interfaces;
using CyveRo.Mobile.Core.Models;
using CyveRo.Mobile.Core.ViewModels.Common;
using MvvmCross.Commands;
using MvvmCross.Logging;

namespace CyveRo.Mobile.Core.ViewModels.WorkOrders
{
    public class WorkOrderSignViewModel : WorkOrderChildViewModel
    {
        private readonly IMessageDialog messDial;
        private readonly ISignatureService signService;
        private readonly IWorkOrderService workOrderService;
        private readonly IAppGMPath appGmPath;
        private readonly ITranslationsService transService;
        private readonly IDownloadFileService downloadService;
        /// <summary>
        /// Full path of the signature being previewed, or an empty string when there is none.
        /// </summary>
        private string lastSignFileName;
        private MvxAsyncCommand takeSignatureCommand;
        private MvxCommand<DownloadedFileVM> viewDFileCommand;
        private MvxCommand<GenFileVM> viewFileCommand;


        public WorkOrderSignViewModel(ICheckAuthService checkAuthService,
            ICurrentEditingDocument currentEditingDocument,
            ISignatureService signService,
            IMessageDialog messDial,
            IAppGMPath appGMPath,
            IWorkOrderService workOrderService,
            ITranslationsService transService,
            IDownloadFileService downloadService,
            IMvxLogProvider mvxLogProvider,
            INewControlService newControlService) : base(checkAuthService, currentEditingDocument, mvxLogProvider, newControlService)
        {
            this.signService = signService;
            this.messDial = messDial;
            this.appGmPath = appGMPath;
            this.workOrderService = workOrderService;
            this.transService = transService;
            this.downloadService = downloadService;
        }

        public string LastSignFileName
        {
            get => lastSignFileName;
            // The private setter raises change notification so the bound preview updates; only
            // this class writes the value.
            private set
            {
                lastSignFileName = value;
                RaisePropertyChanged(() => LastSignFileName);
            }
        }

        public List<DownloadedFileVM> Signatures
        {
            get
            {
                List<DownloadedFileVM> res = new List<DownloadedFileVM>();

                // A null WOrder or null Signatures gives an empty list.
                if (WOrder is { Signatures: { } })
                {
                    bool even = true;
                    foreach (WOSignature sign in WOrder.Signatures)
                    {
                        // An expected signature is hidden once a sent taken signature has the same
                        // BOName; for example, an expected "Client" disappears after a sent
                        // WRSignature with BOName "Client" exists.
                        if (WOrder.TakenSignatures != null && WOrder.TakenSignatures.Any(x =>
                            x.IsSended && x.BOName == sign.Name))
                                continue;
                        res.Add(new DownloadedFileVM<WOSignature>(sign, downloadService, messDial, transService)
                        {
                            IsEven = even
                        });
                        // even flips only for rows that are added, so skipped signatures don't
                        // break the alternation.
                        even = !even;
                    }
                }

                return res;
            }
        }

        public List<GenFileVM> TakenSignatures
        {
            get
            {
                List<GenFileVM> res = new List<GenFileVM>();
                if (WOrder is {TakenSignatures: { } })
                {
                    bool even = true;
                    foreach (WRSignature f in WOrder.TakenSignatures)
                    {
                        // A sent signature is listed under its back-office name, an unsent one
                        // under its local file name.
                        string name = f.IsSended ? f.BOName : f.FileName;
                        // Passes ExecuteDeleteSignAsync as the delete callback, and !f.IsSended as
                        // the last argument, which is true only for signatures not yet sent.
                        res.Add(new GenFileVM(f, name, even, null, false, ExecuteDeleteSignAsync, !f.IsSended));
                        even = !even;
                    }
                }

                return res;
            }
        }

        /// <inheritdoc />
        public override string ViewTitle => this.SignaturesLabel;

        public bool SigningEnabled
        {
            get
            {
                // Signing needs both the view to be enabled and the signatures control for the
                // work order's body to be enabled; WOrder must be set when this is read.
                ControlInfo ci = NewControlService.GetControlInfoForBody(ControlIdentifier.ByGmao_Intervention_Signatures, WOrder.RefBody);
                return ViewIsEnabled && ci.Enabled; 
            }
        }

        public string EnteredSignaturesLabel => this.transService.GetLabel(Label.EnteredSignaturesLabel).ToUpper();

        public string EnterSignatureLabel => this.transService.GetLabel(Label.EnterSignatureLabel).ToUpper();

        public string SignaturesLabel => this.transService.GetLabel(Label.SignaturesLabel).ToUpper();

        public IMvxCommand TakeSignatureCommand
        {
            get
            {
                // The command is created on first access and reused after that.
                takeSignatureCommand = takeSignatureCommand ?? new MvxAsyncCommand(ExecuteTakeSignatureAsync);
                return takeSignatureCommand;
            }
        }

        public IMvxCommand ViewDowloadedFileCommand
        {
            get
            {
                viewDFileCommand = viewDFileCommand ??
                                   new MvxCommand<DownloadedFileVM>(ExecuteViewDownloadedFile);
                return viewDFileCommand;
            }
        }

        public IMvxCommand ViewGenFileCommand
        {
            get
            {
                viewFileCommand = viewFileCommand ??
                                   new MvxCommand<GenFileVM>(ExecuteViewGenFile);
                return viewFileCommand;
            }
        }

        public override void ParentViewAppeared()
        {
            // The base handling runs first, then the preview is pointed at the latest taken
            // signature.
            base.ParentViewAppeared();
            ShowLastSignature();
        }

        private async Task ExecuteDeleteSignAsync(FileMobileAbstract f)
        {
            // Does nothing without a file or a WReport; the as cast hands the service null when f
            // is not a WRSignature.
            if (f == null || this.WReport == null)
                return;
            await workOrderService.DeleteSignatureAsync(WOrder, f as WRSignature);
            // After the delete, the list is refreshed, sync is requested, and then the preview
            // moves to the new last signature or is cleared.
            await RaisePropertyChanged(() => TakenSignatures);
            SetSyncWanted();
            ShowLastSignature();
        }

        private async Task ExecuteTakeSignatureAsync()
        {
            try
            {
                SignatureConfig conf = new SignatureConfig()
                {
                    CancelText = this.transService.GetLabel(Label.SignatureConfig_CancelText),
                    OkText = this.transService.GetLabel(Label.SignatureConfig_OkText),
                    EnterSignText = this.transService.GetLabel(Label.EnterSignatureLabel),
                    TitleText = this.transService.GetLabel(Label.SignatureConfig_TitleText),
                    ClearText = this.transService.GetLabel(Label.SignatureConfig_ClearText)
                };
                var res = await this.signService.GetSignature(conf);
                // A cancelled capture (Done false) leaves the work order unchanged.
                if (res.Done)
                {
                    await workOrderService.AddSignatureAsync(WOrder, res.GetSignatureBytes());
                    await RaisePropertyChanged(() => TakenSignatures);
                    SetSyncWanted();
                    ShowLastSignature();
                }
            }
            catch (System.Exception)
            {
                // Any failure while building the config, capturing or saving only shows a short
                // message; the exception is not rethrown.
                messDial.SendLightMessage(this.transService.GetLabel(Label.CantTakeSignature));
            }
        }

        private void ExecuteViewDownloadedFile(DownloadedFileVM f)
        {
            // Only a downloaded file is previewed; otherwise the preview keeps its current path.
            if (f?.DFile is { IsDownloaded: true })
                LastSignFileName = Path.Combine(appGmPath.BackOfficeFilePath, f.DFile.FileName);
        }

        private void ExecuteViewGenFile(GenFileVM f)
        {
            // Any GenFileVM that holds a file is previewed, built on the same back-office folder.
            if (f is { GenFile: { } })
                LastSignFileName = Path.Combine(appGmPath.BackOfficeFilePath, f.GenFile.FileName);
        }

        private void ShowLastSignature()
        {
            // Previews the last entry of TakenSignatures; with a null or empty list the path
            // becomes an empty string.
            if (WOrder.TakenSignatures != null && WOrder.TakenSignatures.Any())
            {
                LastSignFileName = Path.Combine(appGmPath.BackOfficeFilePath, WOrder.TakenSignatures.Last().FileName);
            }
            else LastSignFileName = string.Empty;
        }
    }
}
