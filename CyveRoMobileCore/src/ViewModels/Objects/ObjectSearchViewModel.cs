/*
 * Object picker built on ItemSearchViewModel. The base drives the search, and this class supplies
 * the object-specific steps: it turns search text into object ids through IObjectsService, loads
 * single objects by id or by code, and maps each object to an ItemCell of id, code and
 * designation. Filters come from ObjectSearchViewModelParameters and fall back to empty strings,
 * null or false when the parameters object is null. Each id search gets a new
 * CancellationTokenSource whose token goes to the service. ViewDestroy cancels the latest one when
 * the view goes away.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using CyveRo.Mobile.Core.Interfaces;
using CyveRo.Mobile.Core.Models;
using CyveRo.Mobile.Core.ViewModels.Common;
using DMA.Common.Enums;
using MvvmCross.Logging;
using MvvmCross.Navigation;

namespace CyveRo.Mobile.Core.ViewModels.Objects
{
    public class ObjectSearchViewModel : ItemSearchViewModel<BackOfficeObject, ItemCell, ObjectSearchViewModelParameters>
    {        
        private readonly IDeviceInfo deviceInfo;
        private readonly IObjectsService objectsService;

        /// <summary>
        /// Token of the most recent search's source; it is replaced on every GetObjectIds call.
        /// </summary>
        private CancellationToken cancellationToken;
        private CancellationTokenSource cancellationTokenSource;

        public ObjectSearchViewModel(ICheckAuthService checkAuthService, 
            IProgressView progressView, IMessageDialog messDial, 
            ITranslationsService transService, IBackOfficeConfigService backOfficeConfigService, 
            IMvxNavigationService navigationService, IMvxLogProvider mvxLogProvider,
            IFlashQRCodeService flashQRCodeService, ICultureAndGlobalizationService cultureAndGlobalizationService,
            IObjectsService objectsService, INewControlService newControlService, IDeviceInfo deviceInfo)
            : base(checkAuthService, progressView, messDial, transService, backOfficeConfigService, 
                  navigationService, mvxLogProvider, flashQRCodeService, cultureAndGlobalizationService, newControlService)
        {
            this.deviceInfo = deviceInfo;
            this.objectsService = objectsService;
        }

        /// <summary>
        /// The QR code button is hidden on devices for which IsZebraDevice returns true.
        /// </summary>
        public override bool QRCodeButtonVisible => ! deviceInfo.IsZebraDevice();

        public override string ViewTitle
        {
            get
            {
                return string.Empty;
            }
        }
        public override bool IsProgressBarVisible => false;
        protected override Label NotFoundLabel => Label.CodeObjectNotfound;

        /// <summary>
        /// Cancels the token handed to the latest GetObjectIds call and disposes its source before
        /// the base tears down. If no search has run yet, this step is skipped.
        /// </summary>
        public override void ViewDestroy(bool viewFinishing)
        {
            if (cancellationTokenSource != null)
            {
                cancellationTokenSource.Cancel();
                cancellationTokenSource.Dispose();
            }
            base.ViewDestroy(viewFinishing);
        }
        protected override ItemCell CreateCell(BackOfficeObject item)
        {
            return new ItemCell
            {
                Id = item.Id,
                Code = item.Code,
                Designation = item.Designation
            };
        }

        /// <summary>
        /// Wraps the typed code in an object flagged IsFake that carries no id or designation.
        /// </summary>
        protected override ItemSearchViewModelResult<BackOfficeObject> CreateEmptyWithCode(string code)
        {
            return new ItemSearchViewModelResult<BackOfficeObject>
            {
                IsFake = true,
                Item = new BackOfficeObject { Code = code }
            };
        }

        protected override async Task<BackOfficeObject> GetItemLight(string id)
        {
            var Object = await objectsService.GetObjectLight(id);
            return Object;
        }

        protected override async Task<BackOfficeObject> GetItemLightByCode(string code, ObjectSearchViewModelParameters parameters)
        {
           // With null parameters, this looks up the code with an empty RefBody and a null
           // EntityType.
           var Object = await objectsService.GetObjectLightByCode(code, parameters?.RefBody ?? string.Empty, parameters?.EntityType);
            return Object;
        }

        protected override string GetItemName(BackOfficeObject item)
        {
            return item.Designation;
        }

        protected override async Task<IList<ObjectId>> GetObjectIds(string searchText, ObjectSearchViewModelParameters parameters)
        {
           // The previous source is disposed, not cancelled, before a fresh one is created for
           // this search.
           if (cancellationTokenSource != null)
            {
                cancellationTokenSource.Dispose();
            }

            cancellationTokenSource = new CancellationTokenSource();
            cancellationToken = cancellationTokenSource.Token;

            // Example: with parameters null, the service receives the search text, an empty
            // RefBody and RefParent, a null EntityType, IsObjectWithMeter false, and the new
            // token.
            var Objects = await objectsService.GetObjectsLightWhere(searchText, parameters?.RefBody ?? string.Empty, parameters?.EntityType, parameters?.RefParent ?? string.Empty, parameters?.IsObjectWithMeter ?? false, cancellationToken);
            return Objects;
        }
    }
}
