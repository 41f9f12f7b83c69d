/*
 * Handles requests to open app screens from an external scheme link. RequestNavigation validates
 * and stores an object type and an asset code, and CheckIfRequestNavigation replays whatever
 * request is still stored. Both entry points run under a one-permit SemaphoreSlim and apply the
 * same checks in order: deep linking enabled, request well formed, network initialized and user
 * connected, and scheme navigation module visible. TreatRequest then dispatches on the stored type
 * to one of four handlers. Each handler checks a control right, looks the asset up by code and
 * checks body or shared rights; on success it clears the stored request, releases the semaphore
 * itself and navigates, and each failure is reported through WriteLog.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using DMA.Common.Enums;
using CyveRo.Mobile.Core.Helpers;
using CyveRo.Mobile.Core.Interfaces;
using CyveRo.Mobile.Core.Models;
using CyveRo.Mobile.Core.ViewModels;
using CyveRo.Mobile.Core.ViewModels.AppWorkOrders;
using CyveRo.Mobile.Core.ViewModels.Assets;
using CyveRo.Mobile.Core.ViewModels.Common.WorkOrders;
using CyveRo.Mobile.Core.ViewModels.Meters;
using CyveRo.Mobile.Core.ViewModels.WorkRequests;
using MvvmCross.Logging;
using MvvmCross.Navigation;

namespace CyveRo.Mobile.Core.Sal
{
    /// <summary>
    /// Keeps at most one pending request in its fields. The semaphore and the permitOwner token
    /// make the two public methods run one at a time and let a handler hand the permit back early.
    /// </summary>
    public class NavigationFromSchemeService : INavigationFromSchemeService
    {
        private readonly IAssetsService assetsService;
        private readonly IBackOfficeParametersService backOfficeParametersService;
        private readonly ICurrentConfigService currentConfigService;
        private readonly ILogsService logsService;
        private readonly IMessageDialog messageDialog;
        private readonly IMvxLog mvxLog;
        private readonly IMvxNavigationService navigationService;
        private readonly INewControlService newControlService;
        private readonly IMainSettings settings;
        private readonly ITranslationsService translationsService;

        /// <summary>
        /// Initial and maximum count of one, so only one entry point at a time gets past WaitAsync;
        /// the other waits until Release.
        /// </summary>
        private readonly SemaphoreSlim semaphore = new SemaphoreSlim(1, 1);
        /// <summary>
        /// Token of the call that currently holds the permit; null once a handler has released it.
        /// </summary>
        private object permitOwner;
        /// <summary>
        /// Asset code of the pending request, stored with any "thingId=" text removed. It is null
        /// when nothing is pending and empty after the module check fails.
        /// </summary>
        private string requestedObjectId;
        /// <summary>
        /// Scheme name of the pending request, compared case-insensitively with the four
        /// SchemeForNavigation names. It outlives a call that stops at the connection check, so
        /// CheckIfRequestNavigation can act on it later.
        /// </summary>
        private string requestedObjectType;

        public NavigationFromSchemeService(IAssetsService assetsService, IBackOfficeParametersService backOfficeParametersService,
            ICurrentConfigService currentConfigService, ILogsService logsService, IMessageDialog messageDialog,
            IMvxLogProvider mvxLogProvider, IMvxNavigationService navigationService, INewControlService newControlService,
            IMainSettings settings, ITranslationsService translationsService)
        {
            this.assetsService = assetsService;
            this.backOfficeParametersService = backOfficeParametersService;
            this.currentConfigService = currentConfigService;
            this.logsService = logsService;
            this.messageDialog = messageDialog;
            this.mvxLog = mvxLogProvider.GetLogFor(GetType().Name);
            this.navigationService = navigationService;
            this.newControlService = newControlService;
            this.settings = settings;
            this.translationsService = translationsService;
        }

        /// <summary>
        /// Reads the stored fields instead of arguments, so it acts only on a request that
        /// RequestNavigation recorded and that is still pending. With nothing stored,
        /// IsRequestValid fails and the call just logs and returns.
        /// </summary>
        public async Task CheckIfRequestNavigation()
        {
            // A fresh object per call serves as the ownership token, compared by reference in the
            // finally block.
            var owner = new object();
            try
            {
                // permitOwner is set only after the wait completes, so if WaitAsync throws, the
                // finally block does not release a permit this call never got.
                await this.semaphore.WaitAsync();
                this.permitOwner = owner;
                this.mvxLog.Debug("DMA_LOG : CheckIfRequestNavigation");

                if (!this.CheckDeepLinkingEnabled())
                {
                    return;
                }

                if (!this.IsRequestValid(this.requestedObjectType, this.requestedObjectId))
                {
                    return;
                }

                // A disconnected user leaves the stored request in place, so a later call can
                // still process it.
                if (!this.IsUserConnected())
                {
                    this.mvxLog.Debug("No Network initialized or user not connected");
                    return;
                }

                // When the module is hidden, the request is dropped by setting both fields to
                // empty, which makes later validation fail.
                if (!this.CheckDeepLinkingModuleEnabled())
                {
                    this.requestedObjectType = string.Empty;
                    this.requestedObjectId = string.Empty;
                    return;
                }

                await this.TreatRequest();
            }
            finally
            {
                // A handler that reached navigation has already released the semaphore itself, so
                // Release here runs only while this call still owns the permit.
                if (this.permitOwner == owner)
                {
                    this.permitOwner = null;
                    this.semaphore.Release();
                }
            }
        }

        /// <summary>
        /// Validates the incoming pair before storing anything, so an invalid request leaves any
        /// earlier pending one untouched.
        /// </summary>
        public async Task RequestNavigation(string requestedObjectType, string requestedObjectId)
        {
            var owner = new object();
            try
            {
                await this.semaphore.WaitAsync();
                this.permitOwner = owner;
                this.mvxLog.Debug("DMA_LOG : RequestNavigation");

                if (!this.CheckDeepLinkingEnabled())
                {
                    return;
                }

                if (!this.IsRequestValid(requestedObjectType, requestedObjectId))
                {
                    return;
                }

                // Recording happens before the connection check so the request survives until the
                // user is connected. Example: type "assetscreen" with id "thingId=A12" stores
                // "A12".
                this.RecordRequest(requestedObjectType, requestedObjectId);

                if (!this.IsUserConnected())
                {
                    this.mvxLog.Debug("No Network initialized or user not connected");
                    return;
                }

                if (!this.CheckDeepLinkingModuleEnabled())
                {
                    this.requestedObjectType = string.Empty;
                    this.requestedObjectId = string.Empty;
                    return;
                }

                await this.TreatRequest();
            }
            finally
            {
                // Same ownership test as in CheckIfRequestNavigation: skipped when a handler
                // already released the permit before navigating.
                if (this.permitOwner == owner)
                {
                    this.permitOwner = null;
                    this.semaphore.Release();
                }
            }
        }

        /// <summary>
        /// Returns true when no current config is loaded, so the request passes this check and can
        /// be recorded. Otherwise the back-office deep-linking parameters must exist and have
        /// EnableDeepLinking set.
        /// </summary>
        private bool CheckDeepLinkingEnabled()
        {
            return this.currentConfigService.CurrentConfig == null || (this.backOfficeParametersService.GetDeepLinkingParameters() != null && this.backOfficeParametersService.GetDeepLinkingParameters().EnableDeepLinking);
        }
        /// <summary>
        /// Uses the Visible flag of the SchemeNavigation control; the per-scheme handlers check
        /// their own controls later.
        /// </summary>
        private bool CheckDeepLinkingModuleEnabled()
        {
            return this.newControlService.GetControlInfoGeneral(ControlIdentifier.SchemeNavigation).Visible;
        }
        /// <summary>
        /// Sets both fields to null, unlike the module check, which sets them to empty; both states
        /// fail IsRequestValid.
        /// </summary>
        private void ClearRequestObjects()
        {
            this.requestedObjectType = null;
            this.requestedObjectId = null;
        }

        /// <summary>
        /// Requires three things: a non-empty type, an id that is still non-empty after removing
        /// every "thingId=" occurrence, and a type equal, ignoring case, to one of the four scheme
        /// names. Example: id "thingId=" becomes empty and is rejected, while type
        /// "MeterInputScreen" with id "M7" passes.
        /// </summary>
        private bool IsRequestValid(string requestedObjectType, string requestedObjectId)
        {
            if (!string.IsNullOrEmpty(requestedObjectType) && !string.IsNullOrEmpty(requestedObjectId) && !string.IsNullOrEmpty(requestedObjectId.Replace("thingId=", string.Empty)) && (requestedObjectType.Equals(SchemeForNavigation.AssetScreen.ToString(), StringComparison.InvariantCultureIgnoreCase) || requestedObjectType.Equals(SchemeForNavigation.CreateWorkRequestFromAsset.ToString(), StringComparison.InvariantCultureIgnoreCase) || requestedObjectType.Equals(SchemeForNavigation.CreateWorkOrderFromAsset.ToString(), StringComparison.InvariantCultureIgnoreCase) || requestedObjectType.Equals(SchemeForNavigation.MeterInputScreen.ToString(), StringComparison.InvariantCultureIgnoreCase)))
            {
                return true;
            }

            this.mvxLog.Debug("Scheme not valid - Object type : " + requestedObjectType + "Object Id" + requestedObjectId);
            return false;
        }

        /// <summary>
        /// Both the network-initialized and the user-connected settings must be true.
        /// </summary>
        private bool IsUserConnected()
        {
            return this.settings.NetworkInitialized && this.settings.UserConnected;
        }

        /// <summary>
        /// Replace removes every "thingId=" occurrence, so "thingId=X" is stored as "X" and a plain
        /// "X" is stored unchanged.
        /// </summary>
        private void RecordRequest(string requestedObjectType, string requestedObjectId)
        {
            this.requestedObjectType = requestedObjectType;
            this.requestedObjectId = requestedObjectId.Replace("thingId=", string.Empty);
        }

        /// <summary>
        /// Opens the asset screen after checking consult rights. Each failed step writes a
        /// translated message and returns, leaving TreatRequest to clear the request and the public
        /// method to release the permit.
        /// </summary>
        private async Task SchemeForAssetScreen()
        {

         // Access is refused only when the SchemeConsultAsset control is hidden and the shared
         // asset right is also below Consult; either one is enough to continue.
         if(!this.newControlService.GetControlInfoGeneral( ControlIdentifier.SchemeConsultAsset).Visible && !this.newControlService.IsSharedRightDocumentEqualOrMore(RightDocumentCode.Asset,RightDocumentTypes.Consult))
            {
                await WriteLog(this.translationsService.GetLabel(Label.NoRightToViewAsset));
                return;
            }

            // Looks the asset up by code, with an empty second argument and the Asset entity type.
            var assetLight = await this.assetsService.GetAssetLightByCode(this.requestedObjectId, string.Empty, EntityType.Asset);
            if (assetLight == null)
            {
                await WriteLog(this.translationsService.GetLabel(Label.AssetNotFound));
                return;
            }

            // On vrifie si l'actif n'est pas dans un exclusion de droit de consultation et que l'utilisateur a les bons droits
            var asset = await this.assetsService.GetAssetWithChilds(assetLight.Id);

            // For a non-shared asset, the user needs Consult rights on at least one body the asset
            // belongs to. For shared data, the shared document right decides instead.
            var isRightOk = false;

            if (!asset.IsSharedData)
            {
                // Ordering by name does not affect the membership test below; only ids are
                // compared.
                var bodiesConsultAsset = this.newControlService.GetBodiesFor(RightDocumentCode.Asset, RightDocumentTypes.Consult).OrderBy(x => x.Name).ToList();

                // The loop stops at the first body of the asset that appears in the consult list.
                // An asset with no bodies leaves isRightOk false.
                foreach (var body in asset.Bodies)
                {
                    if (bodiesConsultAsset.Where(b => b.Id == body.BodyId).Any())
                    {
                        isRightOk = true;
                        break;
                    }
                }
            }
            else
            {
                isRightOk = this.newControlService.IsSharedRightDocumentEqualOrMore(RightDocumentCode.Asset, RightDocumentTypes.Consult);
            }

            if (!isRightOk)
            {
                await WriteLog(this.translationsService.GetLabel(Label.NoBodyForRightOnAsset));
                return;
            }

            this.ClearRequestObjects();
            // The semaphore is released before navigating so that a scheme request arriving while
            // the target screen opens is not blocked; the finally blocks in the public methods
            // then see that the permit is no longer theirs and skip a second Release, which would
            // otherwise throw SemaphoreFullException.
            this.permitOwner = null;
            this.semaphore.Release();
            // Passes the id from the full asset lookup and awaits the navigation; the permit is
            // already free during this await.
            await this.navigationService.Navigate<AssetViewModel, string, bool>(asset.Id);
        }

        /// <summary>
        /// Creates a work order from an asset. It requires the SchemeCreateWorkOrder control to be
        /// enabled and at least one asset body with Create rights on work orders, then opens the
        /// work-order screen with an empty work-order id.
        /// </summary>
        private async Task SchemeForCreateWorkOrderFromAsset()
        {
            // Controle du droit d'accs au module
            if (!this.newControlService.GetControlInfoGeneral(ControlIdentifier.SchemeCreateWorkOrder).Enabled)
            {
                await WriteLog(this.translationsService.GetLabel(Label.NoRightToCreateWorkOrder));
                return;
            }
            var assetLight = await this.assetsService.GetAssetLightByCode(this.requestedObjectId, string.Empty, EntityType.Asset);
            if (assetLight == null)
            {
                await WriteLog(this.translationsService.GetLabel(Label.AssetNotFound));
                return;
            }

            var asset = await this.assetsService.GetAssetWithChilds(assetLight.Id);

            // Recherche d'un tablissement valid
            var bodiesCreateWO = this.newControlService.GetBodiesFor(RightDocumentCode.WorkOrder, RightDocumentTypes.Create).OrderBy(x => x.Name).ToList();

            // Collects, in the order of asset.Bodies, the Body objects from the rights list whose
            // id matches one of the asset's bodies.
            var validBodiesForTheAsset = new List<Body>();
            foreach (var body in asset.Bodies)
            {
                if (bodiesCreateWO.Where(b => b.Id == body.BodyId).Any())
                {
                    validBodiesForTheAsset.Add(bodiesCreateWO.Where(b => b.Id == body.BodyId).FirstOrDefault());
                }
            }

            if (validBodiesForTheAsset.Count == 0)
            {
                await this.WriteLog(this.translationsService.GetLabel(Label.NoBodyForRightOnWO));
                return;
            }

            // A principal body is preferred; otherwise the first match wins. Example: matches B1
            // then B2, with only B2 principal, selects B2; with neither principal, B1 is selected.
            var selectedBody = validBodiesForTheAsset.Where(o => o.Principal).FirstOrDefault();
            if (selectedBody == null)
            {
                selectedBody = validBodiesForTheAsset.FirstOrDefault();
            }

            // Same hand-off as the asset screen: clear the request, drop ownership, release the
            // permit, then navigate.
            this.ClearRequestObjects();
            this.permitOwner = null;
            this.semaphore.Release();
            // Parameters carry the asset code, the asset id and the chosen body id.
            await this.navigationService.Navigate<AppWorkOrderViewModel, WorkOrderViewModelParameters, bool>(new WorkOrderViewModelParameters() { WorkOrderId = string.Empty, AssetCode = asset.Code, AssetId = asset.Id, BodieId = selectedBody.Id });
        }

        /// <summary>
        /// Same flow as the work-order handler, but it checks the SchemeCreateWorkRequest control
        /// and work-request Create rights and opens the work-request screen.
        /// </summary>
        private async Task SchemeForCreateWorkRequestFromAsset()
        {
            // Controle du droit d'accs au module
            if (!this.newControlService.GetControlInfoGeneral(ControlIdentifier.SchemeCreateWorkRequest).Enabled)
            {
                await WriteLog(this.translationsService.GetLabel(Label.NoRightToCreateWorkRequest));
                return;
            }
            var assetLight = await this.assetsService.GetAssetLightByCode(this.requestedObjectId, string.Empty, EntityType.Asset);
            if (assetLight == null)
            {
                await WriteLog(this.translationsService.GetLabel(Label.AssetNotFound));
                return;
            }

            var asset = await this.assetsService.GetAssetWithChilds(assetLight.Id);

            // Recherche d'un tablissement valid
            var bodiesCreateWR = this.newControlService.GetBodiesFor(RightDocumentCode.WorkRequest, RightDocumentTypes.Create).OrderBy(x => x.Name).ToList();

            var validBodiesForTheAsset = new List<Body>();
            foreach (var body in asset.Bodies)
            {
                if (bodiesCreateWR.Where(b => b.Id == body.BodyId).Any())
                {
                    validBodiesForTheAsset.Add(bodiesCreateWR.Where(b => b.Id == body.BodyId).FirstOrDefault());
                }
            }

            if (validBodiesForTheAsset.Count == 0)
            {
                await this.WriteLog(this.translationsService.GetLabel(Label.NoBodyForRightOnWR));
                return;
            }

            var selectedBody = validBodiesForTheAsset.Where(o => o.Principal).FirstOrDefault();
            if (selectedBody == null)
            {
                selectedBody = validBodiesForTheAsset.FirstOrDefault();
            }

            this.ClearRequestObjects();
            this.permitOwner = null;
            this.semaphore.Release();
            await this.navigationService.Navigate<WorkRequestViewModel, WorkRequestViewModelParameters, bool>(new WorkRequestViewModelParameters() { Parameter = string.Empty, AssetId = asset.Id, BodieId = selectedBody.Id});
        }

        /// <summary>
        /// Opens meter input for an asset. The SchemeSaveMeters control must be visible, the asset
        /// must exist and have at least one meter, and the asset must appear in the meter-list
        /// query filtered by user rights.
        /// </summary>
        private async Task SchemeForMeterInputScreen()
        {
            // On vrifie si l'utilisateur a le droit d'enregistrer des relevs
            if (!this.newControlService.GetControlInfoGeneral(ControlIdentifier.SchemeSaveMeters).Visible)
            {
                await this.WriteLog(this.translationsService.GetLabel(Label.NoRightToSaveMeaures));
                return;
            }

            var assetLight = await this.assetsService.GetAssetLightByCode(this.requestedObjectId, string.Empty, EntityType.Asset);
            if (assetLight == null)
            {
                await WriteLog(this.translationsService.GetLabel(Label.AssetNotFound));
                return;
            }

            // Vrification si l'actif possde au moins un compteur
            var hasMeters = await this.assetsService.IsAssetHasMeter(assetLight.Id);
            if (!hasMeters)
            {
                await WriteLog(this.translationsService.GetLabel(Label.AssetHasNoMeter));
                return;
            }

            // Queries assets matching the code for the meter list, passing the back-office
            // DocumentRightPerBody setting. Rights are judged by whether the found asset's id is
            // in the result.
            var assetList = await this.assetsService.GetAssetsLightWhere(assetLight.Code, string.Empty, EntityType.Asset, string.Empty, AssetDest.IsForMeterList, this.backOfficeParametersService.GetAssetParameters().DocumentRightPerBody);

            var isRightOk = assetList.FirstOrDefault(o => o.Id.Equals(assetLight.Id)) != null;
            if (!isRightOk)
            {
                // Si c'est le cas, on informe que l'actif n'est pas dans les perimtres par droit
                await this.WriteLog(this.translationsService.GetLabel(Label.NoRightOnThisAssetForMetersInput));
                return;
            }

            // Here the permit is released before the full asset is loaded, so both that load and
            // the navigation run outside the semaphore.
            this.ClearRequestObjects();
            this.permitOwner = null;
            this.semaphore.Release();
            var asset = await this.assetsService.GetAssetWithChilds(assetLight.Id);
            await this.navigationService.Navigate<MetersInputViewModel, BackOfficeAsset>(asset);
        }

        /// <summary>
        /// Dispatches on the stored type; an unmatched type runs no handler. The token captured
        /// here belongs to the caller and is read before any handler can null it.
        /// </summary>
        private async Task TreatRequest()
        {
            var owner = this.permitOwner;
            try
            {
                if (this.requestedObjectType.Equals(SchemeForNavigation.AssetScreen.ToString(), StringComparison.InvariantCultureIgnoreCase))
                {
                    await this.SchemeForAssetScreen();
                }
                else if (this.requestedObjectType.Equals(SchemeForNavigation.CreateWorkRequestFromAsset.ToString(), StringComparison.InvariantCultureIgnoreCase))
                {
                    await this.SchemeForCreateWorkRequestFromAsset();
                }
                else if (this.requestedObjectType.Equals(SchemeForNavigation.CreateWorkOrderFromAsset.ToString(), StringComparison.InvariantCultureIgnoreCase))
                {
                    await this.SchemeForCreateWorkOrderFromAsset();
                }
                else if (this.requestedObjectType.Equals(SchemeForNavigation.MeterInputScreen.ToString(), StringComparison.InvariantCultureIgnoreCase))
                {
                    await this.SchemeForMeterInputScreen();
                }
            }
            finally
            {
                // If the call still owns the permit, the handler returned or threw without
                // navigating, so the stored request is cleared rather than retried. After a
                // successful hand-off, permitOwner is null and this step is skipped.
                if (this.permitOwner == owner)
                {
                    this.ClearRequestObjects();
                }
            }
        }

        /// <summary>
        /// Sends one message to up to three places: the debug log, a light message to the user and
        /// the logs service. Every call here uses the defaults, so all three receive it.
        /// </summary>
        private async Task WriteLog(string logMessage, bool isPutInLog = true, bool isPutInToast = true, bool isPutInLogView = true)
        {
            if (isPutInLog)           this.mvxLog.Debug(logMessage);
            if (isPutInToast)           this.messageDialog.SendLightMessage(logMessage);
            if (isPutInLogView)           await this.logsService.AddLogAsync(logMessage);
        }
    }
}
