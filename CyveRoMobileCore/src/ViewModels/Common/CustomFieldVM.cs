using System;

namespace CyveRo.Mobile.Core.ViewModels.Common
	{
		/// <summary>
		/// Wraps a typed field for list display; IsEven and IsLast are set by whoever builds the
		/// list and are not derived here.
		/// </summary>
		public class CustomFieldVM<T> where T : BaseCustomFieldViewModel
		{
			public CustomFieldVM(T customField)
				{
					CustomField = customField;
				}

			public T CustomField { get; private set; }

			public string Id => CustomField.Id;

			public bool IsEven { get; set; }

			public bool IsLast { get; set; }

			public string Label => CustomField.Title;
		}

	/// <summary>
	/// Non-generic counterpart that only carries and raises a change callback; a null callback is
	/// allowed.
	/// </summary>
	public class CustomFieldVM
		{
			private readonly Action<CustomFieldVM> customFieldsChanged;

			/// <summary>
			/// Action to execute when changes are made to the custom fields
			/// </summary>
			public CustomFieldVM(Action<CustomFieldVM> customFieldsChanged)
				{
					this.customFieldsChanged = customFieldsChanged;
				}

			/// <summary>
			/// Invokes the custom fields changed action.
			/// </summary>
			protected void CustomFieldsChanged()
				{
					customFieldsChanged?.Invoke(this);
				}
		}
	}
