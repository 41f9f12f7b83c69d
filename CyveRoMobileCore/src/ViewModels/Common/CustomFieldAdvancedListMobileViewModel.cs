using System;
using System.Threading.Tasks;
using DMA.Common.Models;
using MvvmCross.Commands;
using MvvmCross.Navigation;

namespace CyveRo.Mobile.Core.ViewModels.Common
	{
		/// <summary>
		/// Base for list fields picked on another screen. It forces LayoutType to ListAdvanced on
		/// the shared model, whatever it was before.
		/// </summary>
		public abstract class CustomFieldAdvancedListMobileViewModel : BaseCustomFieldViewModel
		{
			private IMvxAsyncCommand clearItemCommand;
			private MvxAsyncCommand editItemCommand;

			protected abstract Task ExecuteChooseItem();
			/// <summary>
			/// Clears the item.
			/// </summary>
			protected abstract Task ExecuteClearItem();
			private string itemName = string.Empty;

			public CustomFieldAdvancedListMobileViewModel(Action<BaseCustomFieldViewModel> customFieldsChanged, Func<CustomFieldMobile, Task> chooseItemAsync,
				Func<CustomFieldMobile, Task> clearItemAsync, CustomFieldMobile customFieldMobile, IMvxNavigationService navigationService) : base(customFieldsChanged, customFieldMobile, null, navigationService, chooseItemAsync, clearItemAsync, null, null, null)
				{
					CustomFieldsMobile.LayoutType = LayoutType.ListAdvanced;
				}

			/// <summary>
			/// Gets the command to chose an item.
			/// </summary>
			/// <value>The edit item command.</value>
			public IMvxAsyncCommand ChooseItemCommand
				{
					get
					{
						// Commands are created lazily once and then reused, so bindings keep the
						// same instance.
						editItemCommand = editItemCommand ?? new MvxAsyncCommand(ExecuteChooseItem);
						return editItemCommand;
					}
				}

			/// <summary>
			/// Gets the clear item command.
			/// </summary>
			/// <value>The clear item command.</value>
			public IMvxAsyncCommand ClearItemCommand
				{
					get { return clearItemCommand = clearItemCommand ?? new MvxAsyncCommand(ExecuteClearItem); }
				}

			/// <summary>
			/// Gets the name of the item.
			/// </summary>
			/// <value>The name of the item.</value>
			public string ItemName
				{
					get => ValueString;
					set
					{
						ValueString = value;
						RaisePropertyChanged(() => ItemName);
						Refresh();
					}
				}

			/// <summary>
			/// Required stays true while no name is set, even if ObjectId is filled.
			/// </summary>
			public override bool Required => base.Required && string.IsNullOrEmpty(ValueString);
		}
	}
