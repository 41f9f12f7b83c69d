/*
 * View model for a free-text custom field; it passes no list or chooser callbacks to the base and
 * counts as required only while its text is empty.
 */
using DMA.Common.Models;
using System;

namespace CyveRo.Mobile.Core.ViewModels.Common
{
    public class CustomFieldTextMobileViewModel : BaseCustomFieldViewModel
    {
        public CustomFieldTextMobileViewModel(Action<BaseCustomFieldViewModel> customFieldsChanged, CustomFieldMobile resourceCustomFieldMobile)
                : base(customFieldsChanged, resourceCustomFieldMobile, null, null, null, null, null, null, null)
        {
        }

        public override bool Required { get => base.Required && string.IsNullOrEmpty(ValueString); }
    }
}
