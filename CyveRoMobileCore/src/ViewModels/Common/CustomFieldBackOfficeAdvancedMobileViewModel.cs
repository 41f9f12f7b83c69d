/*
 * Lets the user pick a generic back-office item by opening the item search filtered by this
 * field's model, its body reference and the current name as search text. A returned item has its
 * Id stored as both ObjectId and ItemName; a cancelled or empty search keeps the current values.
 * This class refreshes after choosing but does not invoke the choose callback, and clearing
 * empties the id and name without invoking the clear callback.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using CyveRo.Mobile.Core.Models;
using CyveRo.Mobile.Core.ViewModels.CustomFields;
using DMA.Common.Models;
using MvvmCross.Navigation;

namespace CyveRo.Mobile.Core.ViewModels.Common
	{
		public class CustomFieldBackOfficeAdvancedMobileViewModel : CustomFieldAdvancedListMobileViewModel
		{
			public CustomFieldBackOfficeAdvancedMobileViewModel(Action<BaseCustomFieldViewModel> customFieldsChanged, CustomFieldMobile customFieldsMobile, IMvxNavigationService navigationService, Func<CustomFieldMobile, Task> chooseItemAsync, Func<CustomFieldMobile, Task> clearItemAsync) : base(customFieldsChanged, chooseItemAsync, clearItemAsync, customFieldsMobile, navigationService)
				{
				}

			protected override async Task ExecuteChooseItem()
				{
					try
						{
							List<ObjectId> listObjectId = new List<ObjectId>();
							// Sends an empty ListeItem list and an empty RefParent, with the whole
							// model passed as CustomField for the search to use.
							ItemSearchViewModelResult<BaseMobile> ret = await NavigationService.Navigate<BaseMobileSearchViewModel, BaseMobileSearchViewModelParameters, ItemSearchViewModelResult<BaseMobile>>(
								new BaseMobileSearchViewModelParameters { ListeItem = listObjectId, SearchText = ItemName, RefBody = RefBody, IsVerifyItemExist = true, RefParent = string.Empty, CustomField = CustomFieldsMobile });

							if (ret?.Item != null)
								{
									ObjectId = ret.Item.Id;
									ItemName = ret.Item.Id;
								}
						}
					catch (TaskCanceledException)
						{
							// Do nothing, keep current
						}
					finally
						{
							// Refreshes in finally so a cancelled search still re-raises Required
							// and notifies the owner.
							Refresh();
						}
				}

			/// <summary>
			/// Clears the item.
			/// </summary>
			protected override async Task ExecuteClearItem()
				{
					ObjectId = string.Empty;
					ItemName = string.Empty;

					Refresh();

					// Returns an already completed task, so the clear command finishes
					// synchronously.
					await Task.CompletedTask;
				}
		}
	}
