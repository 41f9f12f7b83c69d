/*
 * Navigation parameters carrying a list of custom fields and a page title.
 */
namespace CyveRo.Mobile.Core.ViewModels.CustomFields
{
    using System.Collections.Generic;
    using DMA.Common.Models;

    public class CustomFieldsViewModelParameters
    {
        public IList<CustomFieldMobile> CustomsFields { get; set; }

        public string Title { get; set; }
    }
}
