/*
 * Supports plain-list custom fields whose bound SelectedItem is stored as the item's id in
 * ValueString. Each typed subclass creates an EmptyItem marker and a ListItems list that starts
 * with it; choosing the marker or null stores an empty string. Reading maps an empty string or an
 * id absent from ListItems back to the marker, so the picker always has an item to show. The
 * non-generic bases set the shared model's layout to ListPlain.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CyveRo.Mobile.Core.Interfaces;
using CyveRo.Mobile.Core.Models;
using CyveRo.Mobile.Core.ViewModels.CustomFields;
using DMA.Common.Models;
using MvvmCross.Commands;

namespace CyveRo.Mobile.Core.ViewModels.Common
	{
		public class CustomFieldBackOfficePlainMobileViewModel : CustomFieldPlainListMobileViewModel<BaseMobile>
		{
			public CustomFieldBackOfficePlainMobileViewModel(Action<BaseCustomFieldViewModel> customFieldsChanged, CustomFieldMobile customFieldsMobile, Func<CustomFieldMobile, Task> chooseItemAsync) : base(customFieldsChanged, customFieldsMobile, chooseItemAsync)
				{
					EmptyItem = new BaseMobile { Id = "ABCD" };

					// Inserts the marker at index 0 only when no item has its id, mutating the
					// model's own list, so a second view model over the same model does not add a
					// duplicate.
					var liste = customFieldsMobile.ListNewItems;
					if (!liste.Any(o => o.Id == EmptyItem.Id)) liste.Insert(0, EmptyItem);

					ListItems = liste;
				}
		}

		public class CustomFieldOperatingStatusMobileViewModel : CustomFieldPlainListMobileViewModel<OperatingStatus>
		{
			private readonly ICustomFieldService customFieldService;

			public CustomFieldOperatingStatusMobileViewModel(Action<BaseCustomFieldViewModel> customFieldsChanged, CustomFieldMobile resourceCustomFieldsMobile, Func<CustomFieldMobile, Task> chooseItemAsync, ICustomFieldService customFieldService) : base(customFieldsChanged, resourceCustomFieldsMobile, chooseItemAsync)
				{
					EmptyItem = new OperatingStatus { Id = "ABCD" };

					this.customFieldService = customFieldService;

					// The list is built once here; later changes to the service's statuses are not
					// picked up.
					ListItems = OperatingStatuses;
				}

			/// <summary>
			/// Builds a new list on each read: marker first, then the service's statuses ordered by
			/// Value; a null service list leaves only the marker.
			/// </summary>
			private List<OperatingStatus> OperatingStatuses
				{
					get
						{
							var ret = new List<OperatingStatus>();
							ret.Add(EmptyItem);

							if (customFieldService.OperatingStatuses != null) ret.AddRange(customFieldService.OperatingStatuses.OrderBy(o => o.Value));

							return ret;
						}
				}
		}

		/// <summary>
		/// Forces the shared model's LayoutType to ListPlain for every plain-list subclass.
		/// </summary>
		public class CustomFieldPlainListMobileViewModel : BaseCustomFieldViewModel
		{
			public CustomFieldPlainListMobileViewModel(Action<BaseCustomFieldViewModel> customFieldsChanged, CustomFieldMobile customFieldMobile, Func<CustomFieldMobile, Task> chooseItemAsync) : base(customFieldsChanged, customFieldMobile, null, null, chooseItemAsync, null, null, null, null)
				{
					CustomFieldsMobile.LayoutType = LayoutType.ListPlain;
				}
		}

		public class CustomFieldPlainListMobileViewModel<T> : CustomFieldPlainListMobileViewModel where T : BaseMobile
		{
			public CustomFieldPlainListMobileViewModel(Action<BaseCustomFieldViewModel> customFieldsChanged, CustomFieldMobile customFieldMobile, Func<CustomFieldMobile, Task> chooseItemAsync) : base(customFieldsChanged, customFieldMobile, chooseItemAsync)
				{
				}

			public List<T> ListItems { get; set; }

			/// <summary>
			/// Required until a non-empty id is stored.
			/// </summary>
			public override bool Required => base.Required && string.IsNullOrEmpty(ValueString);

			public T SelectedItem
				{
					get
						{
							// For example a stored id of "42" with no matching item in ListItems
							// resolves to EmptyItem, not null.
							if (string.IsNullOrEmpty(ValueString))
								return EmptyItem;

							var ret = ListItems.FirstOrDefault(x => x.Id == ValueString);
							if (ret == null)
								ret = EmptyItem;

							return ret;
						}
					set
						{
							// Relies on EmptyItem having been assigned in the subclass
							// constructor, since its Id is read here.
							if (value != null && value.Id != EmptyItem.Id)
								ValueString = value.Id;
							else
								ValueString = string.Empty;

							RaisePropertyChanged(() => SelectedItem);
							// Refresh re-raises Required and notifies the owner after every
							// selection, including a reset to empty.
							Refresh();
						}
				}

			protected T EmptyItem { get; set; }
		}

		/// <summary>
		/// Plain-list field without a typed item list; it only fixes the layout and keeps the
		/// choose callback.
		/// </summary>
		public class CustomFieldPlainListUserMobileViewModel : BaseCustomFieldViewModel
		{
			public CustomFieldPlainListUserMobileViewModel(Action<BaseCustomFieldViewModel> customFieldsChanged, CustomFieldMobile customFieldMobile, Func<CustomFieldMobile, Task> chooseItemAsync) : base(customFieldsChanged, customFieldMobile, null, null, chooseItemAsync, null, null, null, null)
				{
					CustomFieldsMobile.LayoutType = LayoutType.ListPlain;
				}
		}
	}
