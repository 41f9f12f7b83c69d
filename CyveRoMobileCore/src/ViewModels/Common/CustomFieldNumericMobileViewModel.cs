using System;
using CyveRo.Mobile.Core.ViewModels.CustomFields;
using DMA.Common.Models;

namespace CyveRo.Mobile.Core.ViewModels.Common
	{
		/// <summary>
		/// Numeric field with no commands; the value is bound straight to ValueDouble.
		/// </summary>
		public class CustomFieldNumericMobileViewModel : BaseCustomFieldViewModel
		{
			public CustomFieldNumericMobileViewModel(Action<BaseCustomFieldViewModel> customFieldsChanged, CustomFieldMobile resourceCustomFieldMobile) : base(customFieldsChanged, resourceCustomFieldMobile, null, null, null, null, null, null, null)
				{
				}

			/// <summary>
			/// Returns true if the object is required and empty
			/// </summary>
			/// <value><c>true</c> if required; otherwise, <c>false</c>.</value>
			public override bool Required => base.Required && !ValueDouble.HasValue;
		}
	}
