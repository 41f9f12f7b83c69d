/*
 * Lets a user search and pick one of the values defined on a custom field, using the generic item
 * search screen. The view model supplies a title, a not-found label, cell building and lookups to
 * ItemSearchViewModel, and its lookups go through IBaseMobileService. BaseMobileService answers
 * every lookup from the in-memory parameters.CustomField.ListNewItems list: an exact Id match for
 * id or code lookups, and a substring match on Id or Value for text searches. Prepare should run
 * before GetItemLight, which reads the stored Parameters; GetObjectIds replaces those stored
 * Parameters with the ones it is given.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using CyveRo.Mobile.Core.Interfaces;
using CyveRo.Mobile.Core.Models;
using CyveRo.Mobile.Core.ViewModels.Common;
using DMA.Common.Enums;
using DMA.Common.Models;
using MvvmCross.Logging;
using MvvmCross.Navigation;

namespace CyveRo.Mobile.Core.ViewModels.CustomFields
{
    public class BaseMobileSearchViewModel : ItemSearchViewModel<BaseMobile, ItemCell, BaseMobileSearchViewModelParameters>
    {
        private readonly IBaseMobileService baseMobileService;
        private readonly IDeviceInfo deviceInfo;
        /// <summary>
        /// Replaced on each search in GetObjectIds, and cancelled and disposed when the view is
        /// destroyed.
        /// </summary>
        private CancellationTokenSource cancellationTokenSource;

        public IList<ObjectId> ListObjectId { get; set; } = new List<ObjectId>();

        public BaseMobileSearchViewModel(
            ICheckAuthService checkAuthService,
            IProgressView progressView,
            IMessageDialog messDial,
            ITranslationsService transService,
            IBackOfficeConfigService backOfficeConfigService,
            IMvxNavigationService navigationService,
            IMvxLogProvider mvxLogProvider,
            IFlashQRCodeService flashQRCodeService,
            ICultureAndGlobalizationService cultureAndGlobalizationService,
            INewControlService newControlService,
            IBaseMobileService baseMobileService,
            IDeviceInfo deviceInfo)
            : base(checkAuthService, progressView, messDial, transService, backOfficeConfigService, navigationService, mvxLogProvider, flashQRCodeService, cultureAndGlobalizationService, newControlService)
        {
            this.baseMobileService = baseMobileService;
            this.deviceInfo = deviceInfo;
        }

        /// <summary>
        /// The QR scan button is shown only when deviceInfo does not report a Zebra device.
        /// </summary>
        public override bool QRCodeButtonVisible => !deviceInfo.IsZebraDevice();

        public override string ViewTitle
        {
            get
            {
                // SearchAsset is the fallback, kept when EntityType is null or holds a value the
                // switch does not list.
                string title = TranslationsService.GetLabel(Label.SearchAsset);
                if (SearchParameters.EntityType.HasValue)
                {
                    switch (SearchParameters.EntityType.Value)
                    {
                        case EntityType.Asset:
                            title = TranslationsService.GetLabel(Label.SearchAsset);
                            break;
                        case EntityType.Component:
                            title = TranslationsService.GetLabel(Label.SearchComponent);
                            break;
                        case EntityType.Location:
                            title = TranslationsService.GetLabel(Label.SearchLocation);
                            break;
                    }
                }

                return title;
            }
        }

        public override bool IsProgressBarVisible => false;

        protected override Label NotFoundLabel
        {
            get
            {
                // AssetNotFound is the fallback, kept when EntityType is null or holds a value the
                // switch does not list.
                Label label = Label.AssetNotFound;
                if (SearchParameters.EntityType.HasValue)
                {
                    switch (SearchParameters.EntityType.Value)
                    {
                        case EntityType.Location:
                            label = Label.LocationNotFound;
                            break;
                        case EntityType.Asset:
                            label = Label.AssetNotFound;
                            break;
                        case EntityType.Component:
                            label = Label.ComponentNotFound;
                            break;
                    }
                }

                return label;
            }
        }

        protected BaseMobileSearchViewModelParameters Parameters { get; private set; }

        public override void Prepare(BaseMobileSearchViewModelParameters parameter)
        {
            // A null argument becomes a default instance, so Parameters itself is not null after
            // Prepare.
            Parameters = parameter ?? new BaseMobileSearchViewModelParameters();
        }

        public override void ViewDestroy(bool viewFinishing)
        {
            // The source is null until the first search has run, so there may be nothing to
            // cancel.
            if (cancellationTokenSource != null)
            {
                cancellationTokenSource.Cancel();
                cancellationTokenSource.Dispose();
            }

            // The local search source is cleaned up before the base class runs its own teardown.
            base.ViewDestroy(viewFinishing);
        }

        protected override ItemCell CreateCell(BaseMobile item)
        {
            // Id and Code both take the item's Id, and the designation joins Id and Value, e.g. Id
            // "A1" and Value "Red" give "A1 - Red".
            return new ItemCell
            {
                Id = item.Id,
                Code = item.Id,
                Designation = item.Id + " - " + item.Value
            };
        }

        protected override ItemSearchViewModelResult<BaseMobile> CreateEmptyWithCode(string code)
        {
            // IsFake marks a result built only from the typed code, which is placed in Id because
            // this item has no separate code field.
            return new ItemSearchViewModelResult<BaseMobile>
            {
                IsFake = true,
                Item = new BaseMobile { Id = code }
            };
        }

        protected override async Task<BaseMobile> GetItemLight(string id)
        {
            // Uses the stored Parameters, set by Prepare or replaced by the latest GetObjectIds
            // call.
            return await baseMobileService.GetBaseMobileId(id, Parameters);
        }

        protected override async Task<BaseMobile> GetItemLightByCode(string code, BaseMobileSearchViewModelParameters parameters)
        {
            return await baseMobileService.GetBaseMobileCode(code, parameters);
        }

        protected override string GetItemName(BaseMobile item)
        {
            return item.Id;
        }

        protected override async Task<IList<ObjectId>> GetObjectIds(string searchText, BaseMobileSearchViewModelParameters parameters)
        {
            if (cancellationTokenSource != null)
            {
                // The previous source is disposed before a new one is created for this search.
                cancellationTokenSource.Dispose();
            }

            cancellationTokenSource = new CancellationTokenSource();
            // Stored so that later GetItemLight calls look in the same custom field as this
            // search.
            Parameters = parameters;
            return await baseMobileService.GetObjectIds(searchText, Parameters);
        }
    }

    /// <summary>
    /// CustomField.ListNewItems is the data that BaseMobileService searches, and EntityType picks
    /// the view title and the not-found label.
    /// </summary>
    public class BaseMobileSearchViewModelParameters : ItemSearchViewModelParameters
    {
        public CustomFieldMobile CustomField { get; set; }
        public EntityType? EntityType { get; set; }

        public bool IsComponentWithOutAsset { get; set; }

        public List<ObjectId> ListeItem { get; set; }


        public string RefComponent { get; set; }
        public string RefParent { get; set; }
    }

    public interface IBaseMobileService
    {
        Task<BaseMobile> GetBaseMobileCode(string code, BaseMobileSearchViewModelParameters parameters);

        Task<BaseMobile> GetBaseMobileId(string id, BaseMobileSearchViewModelParameters parameters);

        Task<List<ObjectId>> GetObjectIds(string searchText, BaseMobileSearchViewModelParameters parameters);
    }

    public class BaseMobileService : IBaseMobileService
    {
        public IList<BaseMobile> ListBase { get; set; } = new List<BaseMobile>();

        public IList<ObjectId> ListObjectId { get; set; } = new List<ObjectId>();
        public BaseMobileService()
        {
        }

        public virtual async Task<BaseMobile> GetBaseMobileCode(string code, BaseMobileSearchViewModelParameters parameters)
        {
            // List.Find returns the first item whose Id equals the code, or null if none does. The
            // lookup runs synchronously, and Task.Run only wraps the value that was already found.
            BaseMobile baseMobile = parameters.CustomField.ListNewItems.Find(o => o.Id == code);
            return await Task.Run(() =>
            {
                return baseMobile;
            });
        }

        public virtual async Task<BaseMobile> GetBaseMobileId(string id, BaseMobileSearchViewModelParameters parameters)
        {
            // Same exact Id match as GetBaseMobileCode: the first match, or null if none is found.
            BaseMobile baseMobile = parameters.CustomField.ListNewItems.Find(o => o.Id == id );
            return await Task.Run(() =>
            {
                return baseMobile;
            });
        }

        public async Task<List<ObjectId>> GetObjectIds(string searchText, BaseMobileSearchViewModelParameters parameters)
        {
            List<ObjectId> ListObjectId = new List<ObjectId>();
            // string.Contains is an ordinal, case-sensitive match on either field, so "ed" matches
            // Value "Red" but "RED" does not.
            List<BaseMobile> ListBaseMobile = parameters.CustomField.ListNewItems.FindAll(o => o.Id.Contains(searchText) || o.Value.Contains(searchText));
            foreach (var item in ListBaseMobile)
            {
                ObjectId objectId = new ObjectId();
                objectId.Id = item.Id;
                // ObjectType is filled with the item's Id as well, so Id and ObjectType hold the
                // same value.
                objectId.ObjectType = item.Id;
                ListObjectId.Add(objectId);
            }
            return await Task.Run(() =>
            {
                return ListObjectId;
            });
        }
    }
}
