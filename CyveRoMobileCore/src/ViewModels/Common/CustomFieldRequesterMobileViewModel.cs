/*
 * Supplies the requester choice list for a user-type custom field: a placeholder entry first, then
 * the service's requesters sorted by last name and then by first name.
 */
using DMA.Common.Models;
using CyveRo.Mobile.Core.Interfaces;
using CyveRo.Mobile.Core.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace CyveRo.Mobile.Core.ViewModels.Common
{
    public class CustomFieldRequesterMobileViewModel : CustomFieldPlainListUserMobileViewModel<Requester>
    {
        private readonly ICustomFieldService customFieldService;

        public CustomFieldRequesterMobileViewModel(Action<BaseCustomFieldViewModel> customFieldsChanged, CustomFieldMobile resourceCustomFieldsMobile, Func<CustomFieldMobile, Task> chooseItemAsync,
                                                    ICustomFieldService customFieldService)
                                : base(customFieldsChanged, resourceCustomFieldsMobile, chooseItemAsync)
        {
            // The placeholder gets a fixed Id that SelectedItem compares against to mean no
            // selection. It must be set before Requesters is read, because that list starts with
            // it.
            EmptyItem = new Requester() { Id = "ABCD" };
            this.customFieldService = customFieldService;
            // The list is built once here, so requesters the service loads later are not shown. A
            // null service list leaves only the placeholder.
            ListItems = Requesters;
        }

        private List<Requester> Requesters
        {
            get
            {
                List<Requester> requesters = new List<Requester>();
                requesters.Add(EmptyItem);

                if (customFieldService.Requesters != null)
                    requesters.AddRange(customFieldService.Requesters.OrderBy(o => o.LastName).ThenBy(o => o.FirstName));

                return requesters;
            }
        }
    }
}
