/*
 * Groups a work order's related files into titled sections for display and opens a file when the
 * user taps it. FileSections rebuilds its list from WOrder.RelatedFiles on every read. It adds one
 * section per file type (asset, work request, preventive maintenance), but only when
 * NewControlService marks that list visible for the work order's body and at least one file of
 * that type exists. Each file is wrapped in a DownloadedFileVM that shares the injected download,
 * dialog and translation services. Cell taps go through CellClickCommand to the same viewer path
 * as ViewDowloadedFileCommand, which opens only files already downloaded.
 */
using System.Collections.Generic;
using System.Linq;
using MvvmCross.Commands;
using DMA.Common.Enums;
using System;
using System.Globalization;
using CyveRo.Mobile.Core.Interfaces;
using CyveRo.Mobile.Core.ViewModels.Common;
using MvvmCross.Logging;
using CyveRo.Mobile.Core.Models;
using System.Threading.Tasks;

namespace CyveRo.Mobile.Core.ViewModels.WorkOrders
{
    public class WorkOrderRelatedFilesViewModel : WorkOrderChildViewModel
    {
        readonly IDownloadFileService downloadService = null;
        readonly IMessageDialog messDial = null;
        readonly ITranslationsService transService = null;
        readonly IViewFileService viewFileService = null;
        readonly IAssetsService assetsService = null;

        public WorkOrderRelatedFilesViewModel(ICheckAuthService checkAuthService, ICurrentEditingDocument currentEditingDocument,
            IDownloadFileService downloadService,
            ITranslationsService transService,
            IMessageDialog messDial,
            IViewFileService viewFileService,
            IMvxLogProvider mvxLogProvider,
            INewControlService newControlService,
            IAssetsService assetsService)
            : base(checkAuthService, currentEditingDocument, mvxLogProvider, newControlService)
        {
            this.downloadService = downloadService;
            this.transService = transService;
            this.messDial = messDial;
            this.viewFileService = viewFileService;
            this.assetsService = assetsService;
        }

        public IEnumerable<WorkOrderRelatedSectionFileVM> FileSections
        {
            get
            {
                // No result is cached, so each read builds new DownloadedFileVM objects. When the
                // asset section is shown, each read also calls GetAssetName, which blocks on
                // assetsService.
                var sections = new List<WorkOrderRelatedSectionFileVM>();
                bool even = false;
                string title = string.Empty;
                WorkOrderRelatedSectionFileVM section;

                // A null WOrder or a null RelatedFiles list yields an empty sequence rather than
                // null.
                if (WOrder?.RelatedFiles != null)
                {

                    #region 0 = Ficheiros Relacionados Ligação a BackOffice Asset

                    // The Any check keeps an empty titled section out of the list when the control
                    // is visible but no asset files exist.
                    if (NewControlService.GetControlInfoForBody(ControlIdentifier.ListDocumentsBackofficeAsset, WOrder.RefBody).Visible && WOrder.RelatedFiles.Any(o => o.FileType == WorkOrderRelatedFileType.AssetId))
                    {
                        // The translated label gets " {0}" appended before formatting. A label
                        // "Files related to asset" and asset name "A1 - Pump" give "Files related
                        // to asset A1 - Pump".
                        title = string.Format(CultureInfo.CurrentCulture, transService.GetLabel(Label.FilesRelatedToAsset) + " {0}", this.GetAssetName());
                        section = new WorkOrderRelatedSectionFileVM(title);

                        foreach (var row in WOrder.RelatedFiles.Where(o => o.FileType == WorkOrderRelatedFileType.AssetId))
                        {
                            section.Files.Add(new DownloadedFileVM<WORelatedFile>(row, downloadService, messDial, transService)
                            {
                                IsEven = even
                            });
                            // Rows alternate IsEven as false, true, false, and so on, which lets
                            // the view stripe them.
                            even = !even;
                        }

                        sections.Add(section);
                    }

                    #endregion

                    #region 3 = Ficheiros Relacionados Ligação a Pedido de Trabalho

                    if (NewControlService.GetControlInfoForBody(ControlIdentifier.ListDocumentsWorkRequest, WOrder.RefBody).Visible && WOrder.RelatedFiles.Any(o => o.FileType == WorkOrderRelatedFileType.WorkRequestId))
                    {
                        // Resetting here makes every section's first row start with IsEven false,
                        // whatever row count the previous section ended on.
                        even = false;
                        title = string.Format(CultureInfo.CurrentCulture, transService.GetLabel(Label.FilesRelatedToWorkRequest) + " {0}", WOrder.WorkRequestName);
                        section = new WorkOrderRelatedSectionFileVM(title);

                        foreach (var row in WOrder.RelatedFiles.Where(o => o.FileType == WorkOrderRelatedFileType.WorkRequestId))
                        {
                            section.Files.Add(new DownloadedFileVM<WORelatedFile>(row, downloadService, messDial, transService)
                            {
                                IsEven = even
                            });
                            even = !even;
                        }

                        sections.Add(section);
                    }

                    #endregion

                    #region 2 = Ficheiros Relacionados Ligação a Plano de Manutenção

                    if (NewControlService.GetControlInfoForBody(ControlIdentifier.ListDocumentsPreventiveMaintenance, WOrder.RefBody).Visible && WOrder.RelatedFiles.Any(o => o.FileType == WorkOrderRelatedFileType.PreventiveMaintenanceId))
                    {
                        even = false;
                        // Same pattern as the work request section, titled with the preventive
                        // maintenance name and filtered to PreventiveMaintenanceId files.
                        title = string.Format(CultureInfo.CurrentCulture, transService.GetLabel(Label.FilesRelatedToPreventiveMaintenance) + " {0}", WOrder.PreventiveMaintenanceName);
                        section = new WorkOrderRelatedSectionFileVM(title);

                        foreach (var row in WOrder.RelatedFiles.Where(o => o.FileType == WorkOrderRelatedFileType.PreventiveMaintenanceId))
                        {
                            section.Files.Add(new DownloadedFileVM<WORelatedFile>(row, downloadService, messDial, transService)
                            {
                                IsEven = even
                            });
                            even = !even;
                        }

                        sections.Add(section);
                    }

                    #endregion
                }

                // Sections always come out in the order asset, work request, preventive
                // maintenance, the order of the blocks above.
                return sections;
            }
        }

        /// <summary>
        /// FilesLabel and ViewTitle produce the same text, uppercased with the current culture.
        /// </summary>
        public string FilesLabel => transService.GetLabel(Label.Files).ToUpper();

        public override string ViewTitle => transService.GetLabel(Label.Files).ToUpper();

        MvxCommand<IBaseVMLine> cellClickCommand = null;
        public IMvxCommand CellClickCommand
        {
            get
            {
                // The command is created on first access and reused afterwards, so bindings always
                // see the same instance.
                cellClickCommand = cellClickCommand ?? new MvxCommand<IBaseVMLine>(ExecuteCellClicked);
                return cellClickCommand;
            }
        }

        MvxCommand<DownloadedFileVM> viewDFileCommand = null;
        public IMvxCommand ViewDowloadedFileCommand
        {
            get
            {
                viewDFileCommand = viewDFileCommand ?? new MvxCommand<DownloadedFileVM>(ExecuteViewDownloadedFile);
                return viewDFileCommand;
            }
        }

        private void ExecuteCellClicked(IBaseVMLine o)
        {
            if (o != null)
            {
                // Only DownloadedFileVM lines react to a tap; any other IBaseVMLine is ignored.
                if (o is DownloadedFileVM f)
                {
                    ExecuteViewDownloadedFile(f);
                }
            }
        }

        private void ExecuteViewDownloadedFile(DownloadedFileVM f)
        {
            // The file opens only when the wrapper, its DFile and IsDownloaded all pass. Otherwise
            // the tap does nothing and no message is shown.
            if (null != f)
                if (null != f.DFile)
                    if (f.DFile.IsDownloaded)
                        viewFileService.ViewFile(f.DFile);
        }

        private string GetAssetName()
        {
            BackOfficeAsset asset = null;

            if (!string.IsNullOrEmpty(WOrder.AssetId))
                asset = Task.Run(async () => await assetsService.GetAssetLight(WOrder.AssetId)).Result;

            // For example, code "P-01" and designation "Pump" give "P-01 - Pump". Without an
            // asset, the name falls back to AssetCode, or to an empty string when that is null.
            if (asset != null)
                return string.Format(CultureInfo.CurrentCulture, "{0} - {1}", asset.Code, asset.Designation);
            else
                return WOrder.AssetCode ?? string.Empty;
        }
    }
}
