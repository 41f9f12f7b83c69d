/*
 * Work order search parameters, identical to the inherited base type.
 */
using CyveRo.Mobile.Core.ViewModels.Common;

namespace CyveRo.Mobile.Core.ViewModels.WorkOrders
{
    public class WorkOrderSearchViewModelParameters : ItemSearchViewModelParameters
    {
    }
}
