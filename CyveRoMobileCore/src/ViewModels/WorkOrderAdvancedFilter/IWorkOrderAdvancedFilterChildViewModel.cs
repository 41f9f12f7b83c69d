using CyveRo.Mobile.Core.ViewModels.Common;

namespace CyveRo.Mobile.Core.ViewModels.WorkOrderAdvancedFilter
{
    /// <summary>
    /// A tab of the work-order sync filter screen.
    /// </summary>
    public interface IWorkOrderAdvancedFilterChildViewModel : IChildViewModel
    {
    }
}
