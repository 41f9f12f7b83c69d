/*
 * Lists three element kinds: disabled, technician and category.
 */
using DMA.Common.Enums;

namespace CyveRo.Mobile.Core.Helpers
{
    public enum MyElementsEnum
    {
        Disabled,
        Technician,
        Category
    }
}
