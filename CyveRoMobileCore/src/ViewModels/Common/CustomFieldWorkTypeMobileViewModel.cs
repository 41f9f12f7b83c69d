/*
 * Supplies the work-type choice list for a custom field: a placeholder entry first, then only the
 * service's work types whose IsAuthorized is true, sorted by Value.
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
    public class CustomFieldWorkTypeMobileViewModel : CustomFieldPlainListMobileViewModel<WorkType>
    {
        private readonly ICustomFieldService customFieldService;

        public CustomFieldWorkTypeMobileViewModel(Action<BaseCustomFieldViewModel> customFieldsChanged, CustomFieldMobile resourceCustomFieldsMobile, Func<CustomFieldMobile, Task> chooseItemAsync,
                                                    ICustomFieldService customFieldService)
                                : base(customFieldsChanged, resourceCustomFieldsMobile, chooseItemAsync)
        {
            // The placeholder has a fixed Id that stands for no selection. It is assigned before
            // WorkTypes is read, since the list begins with it.
            EmptyItem = new WorkType() { Id = "ABCD" };
            this.customFieldService = customFieldService;
            // The list is built once at construction, so later changes in the service are not
            // reflected. A null service list leaves only the placeholder.
            ListItems = WorkTypes;
        }

        private List<WorkType> WorkTypes
        {
            get
            {
                List<WorkType> workTypes = new List<WorkType>();
                workTypes.Add(EmptyItem);

                if (customFieldService.WorkTypes != null)
                    workTypes.AddRange(customFieldService.WorkTypes.Where(x => x.IsAuthorized).OrderBy(o => o.Value));

                return workTypes;
            }
        }
    }
}
