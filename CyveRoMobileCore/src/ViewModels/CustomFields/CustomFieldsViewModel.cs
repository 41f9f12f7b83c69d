/*
 * Shows a set of custom fields passed in by navigation and hands their values back to the caller
 * as AppCustomField items when the view closes. Prepare stores the parameters. Initialize
 * refreshes the send command, loads the custom field service and raises the CustomFields change.
 * The CustomFields getter wraps each field in a field view model and loads back-office records for
 * the cost center, asset and component fields. Edits are copied back into the parameter items
 * through RaiseCustomFieldsChanged. Choose and clear callbacks keep cost center, asset and
 * component linked by setting each child's RefParent from the record loaded for its parent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DMA.Common;
using DMA.Common.Enums;
using DMA.Common.Models;
using MvvmCross.Commands;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using CyveRo.Mobile.Core.Interfaces;
using CyveRo.Mobile.Core.Models;
using CyveRo.Mobile.Core.ViewModels.Common;

namespace CyveRo.Mobile.Core.ViewModels.CustomFields
{
    /// <summary>
    /// Navigation passes a CustomFieldsViewModelParameters to Prepare and receives an
    /// IList&lt;AppCustomField&gt; when ExecuteWorkRequestToWorkOrder closes the view.
    /// </summary>
    public class CustomFieldsViewModel : LifeViewModel, IMvxViewModelResult<IList<AppCustomField>>,
        IMvxViewModel<CustomFieldsViewModelParameters, IList<AppCustomField>>
    {
        private readonly IAssetsService assetsService;
        private readonly IBackOfficeParametersService backOfficeParametersService;
        private readonly ICustomFieldService customFieldService;
        /// <summary>
        /// The asset, component and costCenter fields hold the records last returned by
        /// GetAssetLight or GetAssetLightByCode for the matching fields. RefreshCostCenter compares
        /// their Id and ParentId to check the chain.
        /// </summary>
        private BackOfficeAsset asset;
        private BackOfficeAsset component;
        private BackOfficeAsset costCenter;
        /// <summary>
        /// Filled only by the CustomFields getter; the Asset, Component and CostCenter lookups and
        /// the SendEnabled and Required rules all query this list.
        /// </summary>
        private List<CustomFieldVM<BaseCustomFieldViewModel>> customFieldsVM;
        /// <summary>
        /// Created on first read of SendCommand and reused afterwards.
        /// </summary>
        private MvxAsyncCommand sendCommand;

        public CustomFieldsViewModel(
            ICheckAuthService checkAuthService,
            IProgressView progressView,
            IMessageDialog messDial,
            ITranslationsService transService,
            IBackOfficeConfigService backOfficeConfigService,
            IMvxNavigationService navigationService,
            IMvxLogProvider mvxLogProvider,
            IAssetsService assetsService,
            ICultureAndGlobalizationService cultureAndGlobalizationService,
            ICustomFieldService customFieldService,
            INewControlService newControlService,
            IBackOfficeParametersService backOfficeParametersService
        ) : base(
            checkAuthService,
            progressView,
            messDial,
            transService,
            backOfficeConfigService,
            navigationService,
            mvxLogProvider,
            cultureAndGlobalizationService,
            newControlService)
        {
            this.customFieldService = customFieldService;
            this.assetsService = assetsService;
            this.backOfficeParametersService = backOfficeParametersService;
        }

        public List<CustomFieldVM<BaseCustomFieldViewModel>> CustomFields
        {
            get
            {
                // Each read builds a new list, sorted by Order; fields with Order 3, 1 and 2 come
                // out as 1, 2, 3. Every field is wrapped with the RaiseCustomFieldsChanged,
                // ChooseItem and ClearItem callbacks.
                customFieldsVM = new List<CustomFieldVM<BaseCustomFieldViewModel>>();
                foreach (var cf in Parameter.CustomsFields.OrderBy(o => o.Order))
                {
                    // GetCustomField returns the view model used for this field. ChooseItem and
                    // ClearItem later find it again in customFieldsVM by Id.
                    var baseCustomFieldViewModel = new BaseCustomFieldViewModel(RaiseCustomFieldsChanged, cf,
                        customFieldService,
                        NavigationService, ChooseItem, ClearItem, MessageDialog, TranslationsService,
                        CultureAndGlobalizationService).GetCustomField();
                    var customFieldVM = new CustomFieldVM<BaseCustomFieldViewModel>(baseCustomFieldViewModel);
                    customFieldsVM.Add(customFieldVM);
                }

                // Runs only after the list is complete, because the CostCenter, Asset and
                // Component lookups search customFieldsVM.
                InitializeBackOfficeAssets();
                return customFieldsVM;
            }
        }
        /// <summary>
        /// Falls back to an empty title when no parameter has been prepared.
        /// </summary>
        public string TitleViewLabel => Parameter?.Title ?? string.Empty;

        /// <summary>
        /// Cancelled in ViewDestroy if the view finishes while it is still pending.
        /// </summary>
        public TaskCompletionSource<object> CloseCompletionSource { get; set; }

        /// <summary>
        /// Set by Prepare and never null after it, since a null argument is replaced by a default
        /// instance.
        /// </summary>
        protected CustomFieldsViewModelParameters Parameter { get; private set; }

        /// <summary>
        /// Order matters: the send command re-queries SendEnabled, the field service loads
        /// synchronously, and only then is CustomFields raised so the view rebuilds the list.
        /// </summary>
        public override async Task Initialize()
        {
            await base.Initialize();
            SendCommand.RaiseCanExecuteChanged();
            customFieldService.LoadNotAsync();
            await RaisePropertyChanged(() => CustomFields);
        }

        /// <summary>
        /// Loads records in parent-first order, because each child's RefParent is taken from the
        /// record loaded just before it. The asset gets the cost center's Id and the component gets
        /// the asset's Id. A missing parent field or a null lookup leaves the child's RefParent
        /// null. Each load waits synchronously on GetAssetLight.
        /// </summary>
        public void InitializeBackOfficeAssets()
        {
            // On récupere le costCenter en premier
            if (CostCenter != null)
            {
                costCenter = Task.Run(async () => await assetsService.GetAssetLight(CostCenter.ObjectId)).Result;
            }

            if (Asset != null)
            {
                asset = Task.Run(async () => await assetsService.GetAssetLight(Asset.ObjectId)).Result;

                // S'il y a un asset on récupere son code costCenter
                Asset.RefParent = costCenter?.Id;
            }

            if (Component != null)
            {
                component = Task.Run(async () => await assetsService.GetAssetLight(Component.ObjectId)).Result;

                // Links the component to the asset record loaded above, or to null when there is
                // no asset field.
                Component.RefParent = asset?.Id;
            }
        }

        public void Prepare(CustomFieldsViewModelParameters parameter)
        {
            Parameter = parameter ?? new CustomFieldsViewModelParameters();
        }

        public override void ViewDestroy(bool viewFinishing)
        {
            // Only a still-pending source is cancelled when the view is finishing, so anything
            // awaiting it stops waiting. A source that has already completed or faulted is left as
            // it is.
            if (viewFinishing && CloseCompletionSource != null && !CloseCompletionSource.Task.IsCompleted &&
                !CloseCompletionSource.Task.IsFaulted) CloseCompletionSource?.TrySetCanceled();
            base.ViewDestroy(viewFinishing);
        }

        /// <summary>
        /// SendCommand runs this; it returns the converted fields as the navigation result.
        /// </summary>
        protected async Task ExecuteWorkRequestToWorkOrder()
        {
            await NavigationService.Close(this, ToBackOfficeModel(Parameter.CustomsFields));
        }

        /// <summary>
        /// Only fields whose view model is an asset-type field trigger a refresh of the linked
        /// fields; choosing any other field does nothing here.
        /// </summary>
        private async Task ChooseItem(CustomFieldMobile customFieldMobile)
        {
            var selectedCustomField =
                customFieldsVM.FirstOrDefault(o => o.CustomField.Id == customFieldMobile.Id).CustomField;
            if (selectedCustomField is CustomFieldAssetMobileViewModel)
                await RefreshCostCenterComponent((CustomFieldAssetMobileViewModel)selectedCustomField);
        }

        /// <summary>
        /// Clearing a cost center or an asset also cascades to the fields below it. Clearing a
        /// component touches only the component.
        /// </summary>
        private async Task ClearItem(CustomFieldMobile customFieldMobile)
        {
            var selectedCustomField =
                customFieldsVM.FirstOrDefault(o => o.CustomField.Id == customFieldMobile.Id).CustomField;
            if (selectedCustomField is CustomFieldAssetMobileViewModel)
            {
                var customFieldAssetMobile = selectedCustomField as CustomFieldAssetMobileViewModel;
                switch (customFieldAssetMobile.EntityType)
                {
                    case EntityType.CostCenter:
                        await ClearCostCenter();
                        break;
                    case EntityType.Asset:
                        await ClearAsset();
                        break;
                    case EntityType.Component:
                        ClearComponent();
                        break;
                }
            }
        }

        /// <summary>
        /// Copies string, date, number and ObjectId back into the parameter item with the same Id,
        /// which ToBackOfficeModel reads later. The send command is refreshed even when the
        /// argument is null.
        /// </summary>
        private void RaiseCustomFieldsChanged(BaseCustomFieldViewModel baseCustomFieldViewModel)
        {
            if (baseCustomFieldViewModel != null)
            {
                Parameter.CustomsFields.FirstOrDefault(m => m.Id == baseCustomFieldViewModel.Id).ValueString =
                    baseCustomFieldViewModel.ValueString;
                Parameter.CustomsFields.FirstOrDefault(m => m.Id == baseCustomFieldViewModel.Id).ValueDate =
                    baseCustomFieldViewModel.ValueDate;
                Parameter.CustomsFields.FirstOrDefault(m => m.Id == baseCustomFieldViewModel.Id).ValueDouble =
                    baseCustomFieldViewModel.ValueDouble;
                Parameter.CustomsFields.FirstOrDefault(m => m.Id == baseCustomFieldViewModel.Id).ObjectId =
                    baseCustomFieldViewModel.ObjectId;
            }

            SendCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Produces one AppCustomField per input item, in the parameter's own order rather than by
        /// Order. A Numeric field holding 4.5 gives Value 4.5, while a layout not listed below
        /// leaves Value null.
        /// </summary>
        private List<AppCustomField> ToBackOfficeModel(IList<CustomFieldMobile> customFieldsMobile)
        {
            var customFields = new List<AppCustomField>();
            // Read once per conversion and applied to every ObjectList field in the loop.
            var hasAssetDependency = backOfficeParametersService.GetCustomFieldsParameters().HasAssetDependency;

            foreach (var customFieldMobile in customFieldsMobile)
            {
                object evo = null;
                switch (customFieldMobile.LayoutType)
                {
                    case LayoutType.Date:
                        evo = customFieldMobile.ValueDate;
                        break;
                    case LayoutType.Numeric:
                        evo = customFieldMobile.ValueDouble;
                        break;
                    case LayoutType.TextBox:
                    case LayoutType.MultiLineTextBox:
                        evo = customFieldMobile.ValueString;
                        break;
                    case LayoutType.ObjectList:

                        // Si on a un lien dependance d'assets 
                        // Et que la source de donnée est fixe
                        if (hasAssetDependency && customFieldMobile.DataSourceList ==
                            DataSourceTypeListCustomField.FixedValues)
                            evo = customFieldMobile.ValueString;
                        // Ou lien de dependance non actif et source de donnée autre que fixe.
                        else
                            evo = customFieldMobile.ObjectId;

                        break;
                }

                var et = new AppCustomField
                {
                    Id = customFieldMobile.Id,
                    Value = evo
                };
                customFields.Add(et);
            }

            return customFields;
        }

        #region["Commands"]

        public IMvxAsyncCommand SendCommand
        {
            get
            {
                // CanExecute evaluates SendEnabled each time the command is queried, which is why
                // RaiseCustomFieldsChanged raises CanExecuteChanged.
                sendCommand = sendCommand ?? new MvxAsyncCommand(ExecuteWorkRequestToWorkOrder, () => SendEnabled);
                return sendCommand;
            }
        }

        /// <summary>
        /// True only when the list has at least one field and none is flagged Required. Three
        /// fields with one Required gives false, and an empty list also gives false.
        /// </summary>
        public bool SendEnabled => customFieldsVM.Any() && !Required;

        public bool Required => customFieldsVM.Any(c => c.CustomField.Required);

        #endregion

        #region["Asset"]

        /// <summary>
        /// Returns the first asset-type field whose EntityType is Asset, or null when there is
        /// none. Component and CostCenter below use the same lookup with their own entity type.
        /// </summary>
        private CustomFieldAssetMobileViewModel Asset =>
            customFieldsVM.Any(c => c.CustomField is CustomFieldAssetMobileViewModel &&
                                    ((CustomFieldAssetMobileViewModel) c.CustomField).EntityType == EntityType.Asset)
                ? customFieldsVM.FirstOrDefault(c => c.CustomField is CustomFieldAssetMobileViewModel &&
                                                     ((CustomFieldAssetMobileViewModel) c.CustomField).EntityType ==
                                                     EntityType.Asset)
                    .CustomField as CustomFieldAssetMobileViewModel
                : null;

        #endregion

        #region["Component"]

        private CustomFieldAssetMobileViewModel Component =>
            customFieldsVM.Any(c => c.CustomField is CustomFieldAssetMobileViewModel &&
                                    ((CustomFieldAssetMobileViewModel) c.CustomField).EntityType == EntityType.Component)
                ? customFieldsVM.FirstOrDefault(c => c.CustomField is CustomFieldAssetMobileViewModel &&
                                                     ((CustomFieldAssetMobileViewModel) c.CustomField).EntityType ==
                                                     EntityType.Component)
                    .CustomField as CustomFieldAssetMobileViewModel
                : null;

        #endregion

        #region["CostCenter"]

        private CustomFieldAssetMobileViewModel CostCenter =>
            customFieldsVM.Any(c => c.CustomField is CustomFieldAssetMobileViewModel &&
                                    ((CustomFieldAssetMobileViewModel) c.CustomField).EntityType == EntityType.CostCenter)
                ? customFieldsVM.FirstOrDefault(c => c.CustomField is CustomFieldAssetMobileViewModel &&
                                                     ((CustomFieldAssetMobileViewModel) c.CustomField).EntityType ==
                                                     EntityType.CostCenter)
                    .CustomField as CustomFieldAssetMobileViewModel
                : null;

        #endregion

        #region["Function"]

        public async Task RefreshCostCenterComponent(CustomFieldAssetMobileViewModel customFieldAsset)
        {
            switch (customFieldAsset.EntityType)
            {
                // A new cost center reloads its record and relinks the asset to it.
                // RefreshCostCenter then clears the asset if its parent no longer matches the cost
                // center.
                case EntityType.CostCenter:

                    if (CostCenter != null)
                        costCenter =
                            await assetsService.GetAssetLight(CostCenter
                                .ObjectId);

                    if (Asset != null)
                        Asset.RefParent = costCenter
                            ?.Id;

                    await RefreshCostCenter();

                    break;
                // Requires both asset and cost center fields. The cost center is loaded from the
                // chosen field's RefParent, and its Code is shown; the old name is kept if nothing
                // is found. The component is then relinked to the asset.
                case EntityType.Asset:

                    if (Asset != null && CostCenter != null)
                    {
                        asset =
                            await assetsService.GetAssetLight(Asset.ObjectId);

                        costCenter = await assetsService.GetAssetLight(customFieldAsset.RefParent);

                        CostCenter.ItemName =
                            costCenter?.Code ?? CostCenter.ItemName;

                        await RefreshComponentFromAsset();
                    }
                    break;
                // Requires all three fields, because RefreshAssetFromComponent writes into the
                // asset and cost center fields.
                case EntityType.Component:

                    if (Component != null && Asset != null && CostCenter != null)
                    {
                        component =
                            await assetsService.GetAssetLight(Component
                                .ObjectId);

                        // This runs only when the guard above has loaded the component.
                        await RefreshAssetFromComponent(customFieldAsset);
                    }
                    break;
            }
        }

        /// <summary>
        /// The asset's name and record are emptied and the component is cleared.
        /// RefreshComponentFromAsset then sets the component's RefParent to asset?.Id, which is
        /// null at that point.
        /// </summary>
        private async Task ClearAsset()
        {
            if (Asset != null)
                Asset.ItemName = string.Empty;
            asset = null;
            if (Component != null)
            {
                Component.RefParent = string.Empty;
            }

            ClearComponent();
            await RefreshComponentFromAsset();
        }

        /// <summary>
        /// Does nothing when there is no component field.
        /// </summary>
        private void ClearComponent()
        {
            if (Component != null)
            {
                Component.ItemName = string.Empty;
                component = null;
            }
        }

        /// <summary>
        /// Expects a cost center field, which holds when ClearItem calls it for a cost center. With
        /// costCenter null, RefreshCostCenter clears the asset whenever a loaded asset still has a
        /// non-null ParentId.
        /// </summary>
        private async Task ClearCostCenter()
        {
            CostCenter.ItemName = string.Empty;
            costCenter = null;

            if (Asset != null)
                Asset.RefParent = string.Empty;
            await RefreshCostCenter();
        }

        /// <summary>
        /// The parameter is not read; this.component is the loaded record. The asset is filled only
        /// when its field is empty and the component record has a RefIdentifie. The asset is looked
        /// up by that code and the asset field's RefBody, and its ParentId is then used to load and
        /// name the cost center.
        /// </summary>
        private async Task RefreshAssetFromComponent(CustomFieldAssetMobileViewModel component)
        {
            if (string.IsNullOrEmpty(Asset.ItemName))
                if (!string.IsNullOrEmpty(this.component?.RefIdentifie))
                {
                    asset = await assetsService.GetAssetLightByCode(this.component.RefIdentifie,
                        Asset.RefBody, EntityType.Asset);
                    Asset.ItemName = asset?.Code;
                    Asset.RefParent = asset?.ParentId;

                    if (asset != null)
                    {
                        costCenter = await assetsService.GetAssetLight(asset.ParentId);
                        CostCenter.ItemName = costCenter?.Code ?? CostCenter.ItemName;
                    }

                    // Runs only when an asset name was found, so the new asset is checked against
                    // the cost center just loaded.
                    if (!string.IsNullOrEmpty(Asset?.ItemName)) await RefreshCostCenter();
                }
        }

        /// <summary>
        /// The component's name is replaced by what GetComponentInComponents returns for its
        /// current name. Its RefParent is then pointed at the current asset record.
        /// </summary>
        private async Task RefreshComponentFromAsset()
        {
            // S'il y a un champs de type composant
            if (Component != null)
            {
                Component.ItemName = await assetsService.GetComponentInComponents(Component.ItemName);
                Component.RefParent = asset?.Id;
            }
        }

        private async Task RefreshCostCenter()
        {
            // Clears the asset when its parent is not the current cost center. ParentId "A"
            // against Id "B" clears it, and both null does nothing. ClearAsset does not call back
            // here, so the check cannot loop.
            if (asset?.ParentId != costCenter?.Id) await ClearAsset();
        }

        #endregion
    }
}
