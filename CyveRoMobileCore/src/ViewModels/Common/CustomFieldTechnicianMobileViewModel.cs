/*
 * Lets the user pick a technician for an advanced-list field through the technician search screen,
 * which opens with empty search text and requires confirmation with a button. A returned
 * technician has its id stored and its first and last names joined as the displayed name. A
 * cancelled or empty search keeps the current values, and the field is refreshed and the choose
 * callback runs either way. Clearing empties the id and name, refreshes, then runs the clear
 * callback.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using CyveRo.Mobile.Core.Models;
using CyveRo.Mobile.Core.ViewModels.Technicians;
using DMA.Common.Models;
using MvvmCross.Navigation;

namespace CyveRo.Mobile.Core.ViewModels.Common
	{
		public class CustomFieldTechnicianMobileViewModel : CustomFieldAdvancedListMobileViewModel
		{
			public CustomFieldTechnicianMobileViewModel(Action<BaseCustomFieldViewModel> customFieldsChanged, CustomFieldMobile customFieldMobile,
				IMvxNavigationService navigationService, Func<CustomFieldMobile, Task> chooseItemAsync,
				Func<CustomFieldMobile, Task> clearItemAsync) : base(customFieldsChanged, chooseItemAsync, clearItemAsync, customFieldMobile, navigationService)
				{
				}

			protected override async Task ExecuteChooseItem()
				{
					try
						{
							List<ObjectId> listObjectId = new List<ObjectId>();

							// The search always starts blank rather than from the current name.
							ItemSearchViewModelResult<BackOfficeTechnician> retTech = await NavigationService.Navigate<TechnicianSearchViewModel, ItemSearchViewModelParameters, ItemSearchViewModelResult<BackOfficeTechnician>>(new ItemSearchViewModelParameters { SearchText = string.Empty, IsVerifyItemExist = true, IsValidateWithButton = true});
							if (retTech?.Item != null)
								{
									BackOfficeTechnician tech = retTech.Item;
									ObjectId = tech.Id;
									// Joined with one space, so FirstName "A" and LastName "B"
									// give "A B".
									ItemName = tech.FirstName + " " + tech.LastName;
								}
						}
					catch (TaskCanceledException)
						{
							// Do nothing, keep current technician
						}
					finally
						{
							// In finally so a cancelled search still refreshes and invokes the
							// owner's choose callback.
							Refresh();
							await ExecuteChooseItemAsync();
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

					// The clear callback runs after the model is emptied, so it receives the
					// cleared values.
					await ExecuteClearItemAsync();
				}
		}
	}
