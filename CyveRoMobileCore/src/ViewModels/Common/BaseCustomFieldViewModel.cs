/*
 * Wraps a CustomFieldMobile model in an MvvmCross view model whose properties read and write
 * straight through to that model, and acts as a factory that picks a concrete subclass from the
 * field's layout type and, for list layouts, its data source. Each value setter writes the model,
 * raises its own change notification, then calls Refresh, which re-raises Required and hands this
 * instance to the customFieldsChanged callback so the owner sees every edit. The choose and clear
 * callbacks are stored here and invoked by subclasses after a selection or clear, and are skipped
 * when null. Subclasses override Required to combine the model's flag with an emptiness test on
 * their own value.
 */
using System;
using System.Threading.Tasks;
using CyveRo.Mobile.Core.Interfaces;
using DMA.Common.Models;

using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using Newtonsoft.Json;

namespace CyveRo.Mobile.Core.ViewModels.Common
	{
		/// <summary>
		/// Can be built with every dependency and then asked, through GetCustomField, for the
		/// layout-specific view model; both instances share the same model object.
		/// </summary>
		public class BaseCustomFieldViewModel : MvxViewModel
		{
			private readonly Func<CustomFieldMobile, Task> chooseItemAsync;
			private readonly Func<CustomFieldMobile, Task> clearItemAsync;
			private readonly ICultureAndGlobalizationService cultureAndGlobalizationService;
			/// <summary>
			/// Receives the view model that changed; may be null, in which case change notification
			/// to the owner is skipped.
			/// </summary>
			private readonly Action<BaseCustomFieldViewModel> customFieldsChanged;
			private readonly ICustomFieldService customFieldService;
			/// <summary>
			/// Shared by reference with every view model built from it, including the one
			/// GetCustomField returns, so an edit through either instance is visible through the
			/// other.
			/// </summary>
			private readonly CustomFieldMobile customFieldsMobile;
			private readonly IMessageDialog messageDialog;
			private readonly ITranslationsService transService;

			public BaseCustomFieldViewModel(Action<BaseCustomFieldViewModel> customFieldsChanged, CustomFieldMobile customFieldsMobile, ICustomFieldService customFieldService, IMvxNavigationService navigationService, Func<CustomFieldMobile, Task> chooseItemAsync, Func<CustomFieldMobile, Task> clearItemAsync, IMessageDialog messageDialog, ITranslationsService transService, ICultureAndGlobalizationService cultureAndGlobalizationService)
				{
					this.customFieldsChanged = customFieldsChanged;
					this.customFieldsMobile = customFieldsMobile;
					NavigationService = navigationService;
					this.customFieldService = customFieldService;
					this.chooseItemAsync = chooseItemAsync;
					this.clearItemAsync = clearItemAsync;
					this.messageDialog = messageDialog;
					this.transService = transService;
					this.cultureAndGlobalizationService = cultureAndGlobalizationService;
				}

			public string Id => customFieldsMobile.Id;

			public LayoutType LayoutType => customFieldsMobile.LayoutType;

			/// <summary>
			/// Setter order is write model, notify ObjectId, then Refresh, so the owner's callback
			/// already sees the new value.
			/// </summary>
			public virtual string ObjectId
				{
					get => customFieldsMobile.ObjectId;
					set
					{
						customFieldsMobile.ObjectId = value;
						RaisePropertyChanged(() => ObjectId);
						Refresh();
					}
				}

			public string RefBody => customFieldsMobile.RefBody;

			public virtual bool Required => customFieldsMobile.Required;

			public string Title => customFieldsMobile.Title;

			public virtual DateTime? ValueDate
				{
					get => customFieldsMobile.ValueDate;
					set
					{
						customFieldsMobile.ValueDate = value;
						RaisePropertyChanged(() => ValueDate);
						Refresh();
					}
				}

			public virtual double? ValueDouble
				{
					get => customFieldsMobile.ValueDouble;
					set
					{
						customFieldsMobile.ValueDouble = value;
						RaisePropertyChanged(() => ValueDouble);
						Refresh();
					}
				}

			public virtual string ValueString
				{
					get => customFieldsMobile.ValueString;
					set
					{
						customFieldsMobile.ValueString = value;
						RaisePropertyChanged(() => ValueString);
						Refresh();
					}
				}

			protected Func<CustomFieldMobile, Task> ChooseItemAsync => chooseItemAsync;

			protected CustomFieldMobile CustomFieldsMobile => customFieldsMobile;

			protected IMvxNavigationService NavigationService { get; }

			/// <summary>
			/// Chooses the subclass by LayoutType, then by DataSourceList for list layouts; for
			/// example ListPlain with the WorkType data source yields
			/// CustomFieldWorkTypeMobileViewModel, while the Asset data source yields the asset
			/// view model whatever the list layout, and its advanced-list constructor sets the
			/// shared model's LayoutType to ListAdvanced.
			/// </summary>
			public BaseCustomFieldViewModel GetCustomField()
				{
					if (customFieldsMobile.LayoutType == LayoutType.Date)
						return new CustomFieldDateMobileViewModel(customFieldsChanged, customFieldsMobile, NavigationService, chooseItemAsync, clearItemAsync, transService, messageDialog, cultureAndGlobalizationService);
					if (customFieldsMobile.LayoutType == LayoutType.Text)
						return new CustomFieldTextMobileViewModel(customFieldsChanged, customFieldsMobile);
					if (customFieldsMobile.LayoutType == LayoutType.Numeric)
						return new CustomFieldNumericMobileViewModel(customFieldsChanged, customFieldsMobile);
					if (customFieldsMobile.LayoutType == LayoutType.ListAdvanced || customFieldsMobile.LayoutType == LayoutType.ListPlain)
						{
							var f = customFieldsMobile.DataSourceList;
							// Only the BackOffice data source distinguishes the advanced from the
							// plain layout; every other data source maps to one class.
							if (f == DataSourceTypeListCustomField.BackOffice)
								{
									if (customFieldsMobile.LayoutType == LayoutType.ListAdvanced)
										return new CustomFieldBackOfficeAdvancedMobileViewModel(customFieldsChanged, customFieldsMobile, NavigationService, chooseItemAsync, clearItemAsync);

									return new CustomFieldBackOfficePlainMobileViewModel(customFieldsChanged, customFieldsMobile, chooseItemAsync);
								}

							if (f == DataSourceTypeListCustomField.Asset)
								return new CustomFieldAssetMobileViewModel(customFieldsChanged, customFieldsMobile, NavigationService, chooseItemAsync, clearItemAsync); 

							if (f == DataSourceTypeListCustomField.WorkType)
								return new CustomFieldWorkTypeMobileViewModel(customFieldsChanged, customFieldsMobile, chooseItemAsync, customFieldService);
							if (f == DataSourceTypeListCustomField.OperatingStatus)
								return new CustomFieldOperatingStatusMobileViewModel(customFieldsChanged, customFieldsMobile, chooseItemAsync, customFieldService);
							if (f == DataSourceTypeListCustomField.Requester)
								return new CustomFieldRequesterMobileViewModel(customFieldsChanged, customFieldsMobile, chooseItemAsync, customFieldService);
							if (f == DataSourceTypeListCustomField.WorkPriority)
								return new CustomFieldWorkPriorityMobileViewModel(customFieldsChanged, customFieldsMobile, chooseItemAsync, customFieldService);
							if (f == DataSourceTypeListCustomField.BackOfficeTechnician)
								return new CustomFieldTechnicianMobileViewModel(customFieldsChanged, customFieldsMobile, NavigationService, chooseItemAsync, clearItemAsync);
							// A list layout with an unmatched data source returns null, as does
							// any layout not tested above, so callers must handle a null result.
							return null;
						}

					return null;
				}

			protected void CustomFieldsChanged()
				{
					customFieldsChanged?.Invoke(this);
				}

			/// <summary>
			/// Passes the wrapped model, not this view model, to the callback; completes at once
			/// when no callback was given.
			/// </summary>
			protected async Task ExecuteChooseItemAsync()
				{
					if (chooseItemAsync != null) await chooseItemAsync(customFieldsMobile);
				}

			protected async Task ExecuteClearItemAsync()
				{
					if (clearItemAsync != null) await clearItemAsync(customFieldsMobile);
				}

			/// <summary>
			/// Required is re-raised because each subclass computes it from the current value, so a
			/// setter can flip it; overrides should keep calling the base to preserve the owner
			/// notification.
			/// </summary>
			protected virtual void Refresh()
				{
					RaisePropertyChanged(() => Required);
					CustomFieldsChanged();
				}
		}
	}
