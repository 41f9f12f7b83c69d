/*
 * Lets the user pick an asset for an advanced-list field by opening the asset search with the
 * current name as search text plus the body reference, entity type and parent filter. A returned
 * asset has its id, code and parent id written into the shared model. A cancelled or empty search
 * leaves the values as they were, and in every case the field is refreshed and the owner's choose
 * callback runs. Clearing empties the id and name, refreshes, then runs the clear callback.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using CyveRo.Mobile.Core.Models;
using CyveRo.Mobile.Core.ViewModels.Assets;
using DMA.Common.Enums;
using DMA.Common.Models;
using MvvmCross.Navigation;

namespace CyveRo.Mobile.Core.ViewModels.Common
	{
		public class CustomFieldAssetMobileViewModel : CustomFieldAdvancedListMobileViewModel
		{
			public EntityType? EntityType => CustomFieldsMobile.EntityType;

			/// <summary>
			/// Setter only notifies and does not call Refresh; the stored value becomes the parent
			/// filter of the next search.
			/// </summary>
			public string RefParent
				{
					get { return CustomFieldsMobile.RefParent; }
					set
					{
						CustomFieldsMobile.RefParent = value;
						RaisePropertyChanged(() => RefParent);
					}
				}

			public CustomFieldAssetMobileViewModel(Action<BaseCustomFieldViewModel> customFieldsChanged, CustomFieldMobile customFieldMobile,
				IMvxNavigationService navigationService, Func<CustomFieldMobile, Task> chooseItemAsync,
				Func<CustomFieldMobile, Task> clearItemAsync) : base(customFieldsChanged, chooseItemAsync, clearItemAsync, customFieldMobile, navigationService)
				{
				}

			protected override async Task ExecuteChooseItem()
				{
					try
						{
							List<ObjectId> listObjectId = new List<ObjectId>();

							ItemSearchViewModelResult<BackOfficeAsset> retAsset = await NavigationService.Navigate<AssetSearchViewModel, AssetSearchViewModelParameters, ItemSearchViewModelResult<BackOfficeAsset>>(new AssetSearchViewModelParameters { SearchText = ItemName, RefBody = RefBody, IsVerifyItemExist = true, EntityType = CustomFieldsMobile.EntityType, RefParent = CustomFieldsMobile.RefParent});
							// A null result or a result without an item keeps the current
							// selection.
							if (retAsset?.Item != null)
								{
									BackOfficeAsset asset = retAsset.Item;
									// Each of these setters calls Refresh, so the owner is
									// notified once per assignment before the final refresh.
									ObjectId = asset.Id;
									ItemName = asset.Code;
									RefParent = asset.ParentId;
								}
						}
					catch (TaskCanceledException)
						{
							// Do nothing, keep current asset
						}
					finally
						{
							// Running in finally makes the refresh and the choose callback happen
							// after a cancelled search too; any other exception still propagates
							// once these have run.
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

					await ExecuteClearItemAsync();
				}
		}
	}
