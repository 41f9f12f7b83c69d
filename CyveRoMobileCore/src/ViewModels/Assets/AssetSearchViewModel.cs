/*
 * Drives a searchable list of back-office assets, components or functional locations on top of the
 * generic item search view model, with the search options taken from
 * AssetSearchViewModelParameters. Text searches go through assetsService, and each query gets a
 * fresh cancellation token that view teardown cancels. QR scans and item taps either close the
 * view with a result or, when the destination is the asset list, fill the search box or open the
 * asset screen. Messenger subscriptions made in Initialize feed asset sync progress into the
 * progress bar and re-run the current search, and ViewDestroy removes them when the view finishes.
 */
using DMA.Common.Enums;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;
using CyveRo.Mobile.Core.Helpers;
using CyveRo.Mobile.Core.Interfaces;
using CyveRo.Mobile.Core.Models;
using CyveRo.Mobile.Core.Sal.Scheduler.AsyncWork;
using CyveRo.Mobile.Core.ViewModels.Common;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;

namespace CyveRo.Mobile.Core.ViewModels.Assets
{
    public class AssetSearchViewModel : ItemSearchViewModel<BackOfficeAsset, ItemCell, AssetSearchViewModelParameters>
    {
        public AssetSearchViewModel(ICheckAuthService checkAuthService,
                                    IProgressView progressView,
                                    IMessageDialog messDial,
                                    ITranslationsService transService,
                                    IBackOfficeConfigService backOfficeConfigService,
                                    IMvxNavigationService navigationService,
                                    IMvxLogProvider mvxLogProvider,
                                    IFlashQRCodeService flashQRCodeService,
                                    ICultureAndGlobalizationService cultureAndGlobalizationService,
                                    IAssetsService assetsService,
                                    INewControlService newControlService,
                                    IDeviceInfo deviceInfo,
                                    IMvxMessenger mvxMessenger) :
            base(checkAuthService,
                 progressView,
                 messDial,
                 transService,
                 backOfficeConfigService,
                 navigationService,
                 mvxLogProvider,
                 flashQRCodeService,
                 cultureAndGlobalizationService,
                 newControlService)
        {
            this.assetsService = assetsService;
            this.deviceInfo = deviceInfo;
            this.mvxMessenger = mvxMessenger;
        }

        public override bool IsProgressBarVisible => true;

        /// <summary>
        /// The QR scan button is hidden on Zebra devices and shown on any other device.
        /// </summary>
        public override bool QRCodeButtonVisible => !deviceInfo.IsZebraDevice();

        public override string ViewTitle
        {
            get
            {
                // The default title is the Assets label, kept when EntityType is null or matches
                // none of the cases below.
                string label = TranslationsService.GetLabel(Label.Assets);

                if (SearchParameters.EntityType is EntityType ent)
                {
                    switch (ent)
                    {
                        case EntityType.IsAsset:
                            {
                                // With IsAssetOrComponent set, the title joins the two labels with
                                // a slash, giving the Assets label, "/", then the Component label.
                                label = SearchParameters.IsAssetOrComponent ? TranslationsService.GetLabel(Label.Assets) + "/" + TranslationsService.GetLabel(Label.Component) : TranslationsService.GetLabel(Label.Assets);
                                break;
                            }
                        case EntityType.IsComponent:
                            {
                                label = TranslationsService.GetLabel(Label.Component);
                                break;
                            }
                        case EntityType.IsFunctionalLocation:
                            {
                                label = TranslationsService.GetLabel(Label.FunctionalLocation);
                                break;
                            }
                    }
                }

                return label;
            }
        }

        /// <summary>
        /// Used as a format string in ExecuteFlash, with the scanned code as its single argument.
        /// </summary>
        protected override Label NotFoundLabel
        {
            get
            {
                // A null EntityType or an unlisted value falls back to this generic label.
                Label rslt = Label.NoAssetEquipFunctLocInDatabase;

                if (SearchParameters.EntityType is EntityType ent)
                {
                    switch (ent)
                    {
                        case EntityType.IsFunctionalLocation:
                            {
                                rslt = Label.NoFunctLocInDatabase;
                                break;
                            }
                        case EntityType.IsAsset:
                            {
                                rslt = Label.NoAssetEquipFunctLocInDatabase;
                                break;
                            }
                        case EntityType.IsComponent:
                            {
                                rslt = Label.CompNotFoundDatabaseAndOnline;
                                break;
                            }
                    }
                }

                return rslt;
            }
        }

        public override async Task Initialize()
        {
            SubscribeMessages();

            await base.Initialize();
        }

        /// <summary>
        /// Subscriptions are released only when the view is really finishing, but any running
        /// search is cancelled on every call.
        /// </summary>
        public override void ViewDestroy(bool viewFinishing = true)
        {
            if (viewFinishing)
                UnsubscribeMessages();

            if (cancellationTokenSource != null)
            {
                cancellationTokenSource.Cancel();
                cancellationTokenSource.Dispose();
            }

            base.ViewDestroy(viewFinishing);
        }

        protected override ItemCell CreateCell(BackOfficeAsset item)
        {
            return new ItemCell()
            {
                Id = item.Id,
                Code = item.Code,
                Designation = item.Designation
            };
        }

        /// <summary>
        /// IsFake marks a result that holds only the typed or scanned code and does not come from
        /// the database.
        /// </summary>
        protected override ItemSearchViewModelResult<BackOfficeAsset> CreateEmptyWithCode(string code)
        {
            return new ItemSearchViewModelResult<BackOfficeAsset>()
            {
                IsFake = true,
                Item = new BackOfficeAsset()
                {
                    Code = code
                }
            };
        }

        protected override async Task ExecuteFlash()
        {
            // An empty or null scan result ends the method without doing anything.
            string qrCodeValue = await flashQRCodeService.GetQRCodeAsync();

            if (!string.IsNullOrEmpty(qrCodeValue))
            {
                var qrCodeItem = await GetItemLightByCode(qrCodeValue, SearchParameters);

                if (qrCodeItem == null)
                {
                    // With IsVerifyItemExist, an unknown code only shows a message and the view
                    // stays open. Without it, the view closes with a fake result that carries just
                    // the code.
                    if (SearchParameters.IsVerifyItemExist)
                    {
                        MessageDialog.SendLightMessage(string.Format(CultureInfo.CurrentCulture, TranslationsService.GetLabel(NotFoundLabel), qrCodeValue));
                        // For the asset list, the unknown code is also placed in the search box so
                        // the user sees the search result for it.
                        if (SearchParameters.AssetDest == AssetDest.IsForAssetList)
                        {
                            SearchText = qrCodeValue;
                        }
                    }
                    else
                        await NavigationService.Close(this, CreateEmptyWithCode(qrCodeValue));
                }
                else
                {
                    // The light item is reloaded with its children when the caller asked for them,
                    // before it is returned.
                    if (SearchParameters.ItemWithChilds)
                    {
                        qrCodeItem = await GetItemWithChilds(qrCodeItem.Id);
                    }
                    // Any destination other than the asset list gets the found item as a real,
                    // non-fake result. The asset list instead searches for the scanned code.
                    if (SearchParameters.AssetDest != AssetDest.IsForAssetList)
                    {
                        await NavigationService.Close(this, new ItemSearchViewModelResult<BackOfficeAsset>() { IsFake = false, Item = qrCodeItem });
                    }
                    else
                    {
                        SearchText = qrCodeValue;
                    }
                }
            }
        }

        protected override async Task ExecuteSelectItem(ItemCell itemCell)
        {
            // In asset list mode, a tap opens the asset screen by id instead of returning the item
            // to the caller; a null cell is ignored.
            if (SearchParameters.AssetDest == AssetDest.IsForAssetList)
            {
                if (itemCell == null) return;
                await NavigationService.Navigate<AssetViewModel, string, bool>(itemCell.Id);
            }
            else
                await base.ExecuteSelectItem(itemCell);
        }

        protected override async Task<BackOfficeAsset> GetItemLight(string id)
        {
            var asset = await assetsService.GetAssetLight(id);
            return asset;
        }

        protected override async Task<BackOfficeAsset> GetItemLightByCode(string code, AssetSearchViewModelParameters parameters)
        {
            // A null parameters object or RefBody is sent as an empty string, and EntityType as
            // null.
            var asset = await assetsService.GetAssetLightByCode(code, parameters?.RefBody ?? String.Empty, parameters?.EntityType);
            return asset;
        }

        protected override string GetItemName(BackOfficeAsset item)
        {
            return item.Designation;
        }

        protected override async Task<BackOfficeAsset> GetItemWithChilds(string id)
        {
            return await assetsService.GetAssetWithChilds(id);
        }

        protected override async Task<IList<ObjectId>> GetObjectIds(string searchText, AssetSearchViewModelParameters parameters)
        {
            if (cancellationTokenSource != null)
            {
                cancellationTokenSource.Dispose();
            }
            // Each search replaces the token source, so ViewDestroy cancels only the most recent
            // query.
            cancellationTokenSource = new CancellationTokenSource();
            cancellationToken = cancellationTokenSource.Token;

            IList<ObjectId> assets;
            try
            {
                assets = await assetsService.GetAssetsLightWhere(searchText,
                                                                 parameters?.RefBody ?? String.Empty,
                                                                 parameters?.EntityType,
                                                                 parameters?.RefParent ?? String.Empty,
                                                                 parameters?.RefComponent ?? String.Empty,
                                                                 parameters.IsComponentWithOutAsset,
                                                                 parameters.IsAssetOrComponent,
                                                                 parameters.AssetDest,
                                                                 parameters.DocumentRightsPerBody,
                                                                 cancellationToken);
            }
            catch (TaskCanceledException)
            {
                // A cancelled query returns an empty list rather than throwing to the caller.
                assets = new List<ObjectId>();
            }

            return assets;
        }

        private async Task OnReceiveSyncEndMessage(PaginatedSyncEndMessage message)
        {
            if (message.WorkType == AsyncWorkType.AssetSync)
            {
                // The bar is briefly set to a full 1-of-1 value and then cleared to zero before
                // the list is refreshed with the current search text.
                ProgressMax = 1;
                ProgressValue = 1;

                ProgressMax = 0;
                ProgressValue = 0;

                await UpdateItems(SearchText);
            }
        }

        private async Task OnReceiveSyncProgressMessage(PaginatedSyncProgressMessage message)
        {
            // Each handler ignores sync messages for any work type other than AssetSync.
            if (message.WorkType == AsyncWorkType.AssetSync)
            {
                // Null Max or Count values leave the matching progress field unchanged. Each
                // progress message also re-runs the current search, so newly synced assets show
                // up.
                if (message.Max != null) ProgressMax = (int)message.Max;
                if (message.Count != null) ProgressValue = (int)message.Count;

                await UpdateItems(SearchText);
            }
        }

        private void OnReceiveSyncStartMessage(PaginatedSyncStartMessage message)
        {
            if (message.WorkType == AsyncWorkType.AssetSync)
            {
                // Without a known maximum the bar starts at 0 of 0.
                if (message.Max != null) ProgressMax = (int)message.Max;
                else ProgressMax = 0;
                ProgressValue = 0;
            }
        }

        private void SubscribeMessages()
        {
            // Handlers run on the main thread, and the returned tokens are kept so that
            // UnsubscribeMessages can release them.
            tokenSyncStart = mvxMessenger.SubscribeOnMainThread<PaginatedSyncStartMessage>(OnReceiveSyncStartMessage);

            tokenSyncProgress = mvxMessenger.SubscribeOnMainThread<PaginatedSyncProgressMessage>(async (mess) => await OnReceiveSyncProgressMessage(mess));

            tokenSyncEnd = mvxMessenger.SubscribeOnMainThread<PaginatedSyncEndMessage>(async (mess) => await OnReceiveSyncEndMessage(mess));
        }

        private void UnsubscribeMessages()
        {
            // Each token is disposed and set to null, so a second call does nothing for
            // subscriptions already released.
            if (tokenSyncStart != null)
            {
                mvxMessenger.Unsubscribe<PaginatedSyncStartMessage>(tokenSyncStart);
                tokenSyncStart.Dispose();
                tokenSyncStart = null;
            }

            if (tokenSyncProgress != null)
            {
                mvxMessenger.Unsubscribe<PaginatedSyncProgressMessage>(tokenSyncProgress);
                tokenSyncProgress.Dispose();
                tokenSyncProgress = null;
            }

            if (tokenSyncEnd != null)
            {
                mvxMessenger.Unsubscribe<PaginatedSyncEndMessage>(tokenSyncEnd);
                tokenSyncEnd.Dispose();
                tokenSyncEnd = null;
            }
        }

        private readonly IAssetsService assetsService;
        private readonly IDeviceInfo deviceInfo;
        private readonly IMvxMessenger mvxMessenger;

        /// <summary>
        /// Token of the current search's source. It is passed to the asset query so that cancelling
        /// the source stops that query.
        /// </summary>
        private CancellationToken cancellationToken;
        private CancellationTokenSource cancellationTokenSource;
    }
}
