/*
 * Shows the additional fields of the current asset as a list of cell view models, one per field
 * id. LoadData fetches the ids from assetsService and puts them into AdditionalFields.ObjectIds on
 * the main thread. The collection turns each id into a cell through
 * GenerateAssetAdditionalFieldCellVM. That method reads the same ObjectIds to set each cell's
 * even/last flags, so the ids must be in place before cells are built. OpenBrowserCommand opens a
 * cell's Value in a browser and is only enabled when that cell allows it.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using DMA.Common.Enums;
using Microsoft.Extensions.Logging;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.IoC;
using CyveRo.Mobile.Core.Helpers;
using CyveRo.Mobile.Core.Interfaces;
using CyveRo.Mobile.Core.Models;
using CyveRo.Mobile.Core.ViewModels.Common;

namespace CyveRo.Mobile.Core.ViewModels.Assets
{
    public class AssetAdditionalFieldsViewModel : AssetChildViewModel
    {
        private readonly IAssetAdditionalFieldLineFactory assetAdditionalFieldLineFactory;
        private readonly IAssetsService assetsService;
        private readonly IXamarinEssentialsService xamarinEssentialsService;
        private readonly ITranslationsService translationsService;

        private MvxAsyncCommand<AssetAdditionalFieldCellVM> openBrowserCommand;
        public SuperLazyLoadCellCollection<AssetAdditionalFieldCellVM> AdditionalFields { get; private set; }

        public AssetAdditionalFieldsViewModel(
            IAssetAdditionalFieldLineFactory assetAdditionalFieldLineFactory,
            ICheckAuthService checkAuthService,
            ILoggerProvider loggerProvider,
            INewControlService newControlService,
            ICurrentEditingDocument currentEditingDocument,
            ITranslationsService translationsService,
            IAssetsService assetsService,
            IMvxIoCProvider mvxIoCProvider,
            IXamarinEssentialsService xamarinEssentialsService)
            : base(checkAuthService, loggerProvider, newControlService, currentEditingDocument, mvxIoCProvider)
        {
            this.assetAdditionalFieldLineFactory = assetAdditionalFieldLineFactory;
            this.assetsService = assetsService;
            this.translationsService = translationsService;
            this.xamarinEssentialsService = xamarinEssentialsService;

            // The collection is given GenerateAssetAdditionalFieldCellVM as its cell factory. That
            // method reads AdditionalFields.ObjectIds, so it depends on this property being
            // assigned here.
            AdditionalFields = new SuperLazyLoadCellCollection<AssetAdditionalFieldCellVM>(GenerateAssetAdditionalFieldCellVM, mvxIoCProvider);
        }

        public IAssetsService AssetsService => assetsService;

        /// <summary>
        /// The command is built on first access and then reused. Its can-execute check reads
        /// CanOpenBrowser from whichever cell is passed in.
        /// </summary>
        public IMvxAsyncCommand<AssetAdditionalFieldCellVM> OpenBrowserCommand => openBrowserCommand ?? (openBrowserCommand = new MvxAsyncCommand<AssetAdditionalFieldCellVM>(OpenBrowserAsync, assetAdditionalField => assetAdditionalField.CanOpenBrowser));

        public override bool Required => false;

        public override string ViewTitle => translationsService.GetLabel(Label.TITLE_ADDITIONAL_FIELDS).ToUpper();

        /// <summary>
        /// Any failure in LoadData is logged at trace level and swallowed, so the list keeps
        /// whatever ids it held before.
        /// </summary>
        public override async Task InitializeChild()
        {
            try
            {
                await LoadData();
            }
            catch (Exception e)
            {
                Logger.LogTrace(e.Message);
                Logger.LogTrace(e.StackTrace);
            }
        }

        private async Task OpenBrowserAsync(AssetAdditionalFieldCellVM assetAdditionalField)
        {
            // The field's Value is used as the address to open.
            await xamarinEssentialsService.OpenBrowserAsync(assetAdditionalField.Value);
        }

        /// <summary>
        /// A null id or an empty Id throws. If the factory yields no line, the result is a
        /// placeholder cell with the NO_LABEL name, and IsEven, IsLast and CanOpenBrowser stay at
        /// their defaults.
        /// </summary>
        private AssetAdditionalFieldCellVM GenerateAssetAdditionalFieldCellVM(ObjectId connectedDeviceId)
        {
            if (string.IsNullOrEmpty(connectedDeviceId?.Id))
            {
                throw new ArgumentNullException(nameof(connectedDeviceId));
            }

            AssetAdditionalFieldLine line = assetAdditionalFieldLineFactory.GetAssetAdditionalFieldLine(assetsService.GetAssetAdditionalFieldLine(connectedDeviceId.Id));

            if (line == null)
            {
                return new AssetAdditionalFieldCellVM()
                {
                    Id = connectedDeviceId.Id,
                    Name = translationsService.GetLabel(Label.NO_LABEL),
                    Value = "No Line Found"
                };
            }

            // Position decides the flags. With ids [a, b, c], b is at 1, so it is odd and not
            // last. c is at 2, so it is even and, since 2 == 3 - 1, also last.
            int pos = AdditionalFields.ObjectIds.IndexOf(connectedDeviceId);

            return new AssetAdditionalFieldCellVM()
            {
                CanOpenBrowser = line.CanOpenBrowser,
                Id = line.Id,
                Name = line.Name,
                Value = line.Value,
                IsEven = (pos & 1) == 0,
                IsLast = (pos) == AdditionalFields.ObjectIds.Count - 1
            };
        }

        private async Task LoadData()
        {
            Logger.LogDebug("LoadData");

            // The ids are fetched first. Only the change to the collection is run on the main
            // thread.
            IList<ObjectId> connectedDeviceIds = await assetsService.GetAssetAdditionalFieldsLights(Asset.Id);
            await GetAsyncDispatcher().ExecuteOnMainThreadAsync(() =>
             {
                 // After these two calls the list holds exactly the fetched ids, in their fetched
                 // order.
                 AdditionalFields.ObjectIds.Clear();
                 AdditionalFields.ObjectIds.ReplaceWith(connectedDeviceIds);
             }, false);

            Logger.LogDebug("LoadData: Finished");
        }
    }
}
