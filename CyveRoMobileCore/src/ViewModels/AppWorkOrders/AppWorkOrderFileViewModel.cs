/*
 * Shows the photos attached to the current work order and lets the user add, edit, view or delete
 * them. Photos is rebuilt from WOrder.Photos on every read. Each add or delete therefore stores
 * the change through the work order service first, then raises Photos so the list is rebuilt with
 * it. After that it marks the order for sync and tells the parent view model to update.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using DMA.Common.ControlsPermissions;
using DMA.Common.Enums;
using DMA.Common.Models;
using CyveRo.Mobile.Core.Interfaces;
using CyveRo.Mobile.Core.Models;
using CyveRo.Mobile.Core.ViewModels.Common;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.Logging;

namespace CyveRo.Mobile.Core.ViewModels.AppWorkOrders
{
    public class AppWorkOrderFileViewModel : AppWorkOrderChildViewModel
    {
        #region Membres privés

        private readonly IAddPhotoService addPhotoService;
        private readonly IAppWorkOrderService appWorkOrderService;
        private readonly ITranslationsService transService;
        private readonly IViewFileService viewFileService;

        #endregion

        #region Constructor
        public AppWorkOrderFileViewModel(ICheckAuthService checkAuthService,
            ICurrentEditingDocument currentEditingDocument,
            IAppWorkOrderService appWorkOrderService,
            IViewFileService viewFileService,
            ITranslationsService transService,
            IAddPhotoService addPhotoService,
            IMvxLogProvider mvxLogProvider, INewControlService newControlService) : base(checkAuthService, 
                currentEditingDocument, mvxLogProvider,newControlService)
        {
            this.appWorkOrderService = appWorkOrderService;
            this.viewFileService = viewFileService;
            this.transService = transService;
            this.addPhotoService = addPhotoService;
            
        }
        #endregion

        #region Labels

        public string ButtonPhotoLabel => transService.GetLabel(Label.AddPhoto).ToUpper(); 

        public string FilesLabel => transService.GetLabel(Label.Files).ToUpper();

        public string PhotosLabel => transService.GetLabel(Label.Photos).ToUpper();

        public override bool Required => false;

        public override string ViewTitle => transService.GetLabel(Label.Files).ToUpper();

        #endregion

        #region Commands

        private MvxAsyncCommand takePhotoCommand;
        public IMvxCommand TakePhotoCommand => takePhotoCommand = takePhotoCommand ?? new MvxAsyncCommand(ExecuteAddPhotoAsync);

        private MvxCommand<GenFileVM> viewFileCommand;
        /// <summary>
        /// Receives the row wrapper and opens its underlying file.
        /// </summary>
        public IMvxCommand ViewGenFileCommand => viewFileCommand = viewFileCommand ?? new MvxCommand<GenFileVM>(ExecuteViewGenFile);

        #endregion

        #region Properties

        public List<GenFileVM> Photos
        {
            get
            {
                {
                    // A new list is built on each read, so bound views only see changes after
                    // Photos is raised.
                    var vm = new List<GenFileVM>();
                    if (WOrder != null && WOrder.Photos != null)
                    {
                        // Alternates per row starting with true, so the first, third and later
                        // photos are marked odd.
                        bool odd = true;
                        foreach (AppWOFile f in WOrder.Photos)
                        {
                            // Editing needs the order unsent and the file service to accept the
                            // file; deleting needs only the order to be unsent. The row calls back
                            // into the edit and delete methods of this view model.
                            vm.Add(new GenFileVM(f, f.FileName, odd, (f2) => ExecuteEditPhoto(f2), !WOrder.IsSended && viewFileService.CanEditFile(f), (f2) => ExecuteDeletePhotoAsync(f2), !WOrder.IsSended));
                            odd = !odd;
                        }
                    }
                    return vm;
                }
            }
        }

        /// <summary>
        /// Needs both the view being enabled and the BtnParFichier control to be enabled for the
        /// order's RefBody.
        /// </summary>
        public bool ShootingEnabled => ViewIsEnabled && NewControlService.GetControlInfoForBody(ControlIdentifier.BtnParFichier, WOrder.RefBody).Enabled;

        #endregion

        #region Methods

        private async Task ExecuteAddPhotoAsync()
        {
            var bytes = await addPhotoService.AddPhotoAsync();
            // A null result means no photo was returned, and nothing is changed.
            if (bytes != null)
            {
                // Saving comes before the refresh so the rebuilt list already contains the new
                // photo.
                await appWorkOrderService.AddJpegAsync(WOrder, bytes);
                await RaisePropertyChanged(() => Photos);
                SetSyncWanted();
                ParentNeedUpdate();
            }

        }

        private async Task ExecuteDeletePhotoAsync(FileMobileAbstract f)
        {

            if (f != null && WOrder != null)
            {
                // The file is cast to AppWOFile; the list is refreshed only after the delete is
                // awaited.
                await appWorkOrderService.DeletePhotoAsync(WOrder, f as AppWOFile);
                await RaisePropertyChanged(() => Photos);
                SetSyncWanted();
                ParentNeedUpdate();
            }
        }

        private void ExecuteEditPhoto(FileMobileAbstract f)
        {
            if (f != null)
                viewFileService.EditFile(f);
        }

        private void ExecuteViewGenFile(GenFileVM f)
        {
            // Rows without a file are ignored.
            if (f != null && f.GenFile != null)
                viewFileService.ViewFile(f.GenFile);
        }

        #endregion
    }
}
