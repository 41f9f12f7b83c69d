/*
 * Supplies the work-priority choice list for a custom field: a placeholder entry first, then the
 * service's priorities in ascending Priority order.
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
    public class CustomFieldWorkPriorityMobileViewModel : CustomFieldPlainListMobileViewModel<WorkPriority>
    {
        private readonly ICustomFieldService customFieldService;

        public CustomFieldWorkPriorityMobileViewModel(Action<BaseCustomFieldViewModel> customFieldsChanged, CustomFieldMobile resourceCustomFieldsMobile, Func<CustomFieldMobile, Task> chooseItemAsync,
                                                        ICustomFieldService customFieldService)
                                : base(customFieldsChanged, resourceCustomFieldsMobile, chooseItemAsync)
        {
            // The placeholder has a fixed Id that stands for no selection. It is assigned before
            // Priorities is read, since the list begins with it.
            EmptyItem = new WorkPriority() { Id = "ABCD" };
            this.customFieldService = customFieldService;
            // The list is built once at construction, so later changes to the service's priorities
            // are not reflected. When the service has none, only the placeholder is listed.
            ListItems = Priorities;
        }

        private List<WorkPriority> Priorities
        {
            get
            {
                List<WorkPriority> priorities = new List<WorkPriority>();
                priorities.Add(EmptyItem);

                if (customFieldService.Priorities != null)
                    priorities.AddRange(customFieldService.Priorities.OrderBy(o => o.Priority));

                return priorities;
            }
        }
    }
}
