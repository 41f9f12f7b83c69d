/*
 * Binds a custom field's stored ValueString to one entry of ListItems by matching Id and exposes
 * it as SelectedItem, with EmptyItem standing in for no choice. Subclasses must set EmptyItem and
 * ListItems before SelectedItem is read.
 */
using DMA.Common.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace CyveRo.Mobile.Core.ViewModels.Common
{
    public class CustomFieldPlainListUserMobileViewModel<T> : CustomFieldPlainListUserMobileViewModel where T : BaseUserMobile
    {
        public CustomFieldPlainListUserMobileViewModel(Action<BaseCustomFieldViewModel> customFieldsChanged, CustomFieldMobile customFieldMobile, Func<CustomFieldMobile, Task> chooseItemAsync)
                                : base(customFieldsChanged, customFieldMobile, chooseItemAsync)
        {
        }

        public List<T> ListItems { get; set; }

        public override bool Required
        {
            get
            {
                // The field counts as required only while nothing is chosen, so a filled field no
                // longer counts as missing.
                return base.Required && string.IsNullOrEmpty(ValueString);
            }
        }

        public T SelectedItem
        {
            get
            {
                if (string.IsNullOrEmpty(ValueString))
                    return EmptyItem;

                var res = ListItems.FirstOrDefault(x => x.Id == ValueString);
                // An Id that is not in the list also yields EmptyItem; for example, ValueString
                // "42" with no item "42".
                if (res == null)
                    res = EmptyItem;
                return res;
            }
            set
            {
                // Choosing the placeholder or null clears ValueString, so the placeholder's Id is
                // never stored.
                if ((value != null) && value.Id != EmptyItem.Id)
                    ValueString = value.Id;
                else
                    ValueString = string.Empty;

                RaisePropertyChanged(() => SelectedItem);
                Refresh();
            }
        }

        protected T EmptyItem { get; set; }
    }
}
