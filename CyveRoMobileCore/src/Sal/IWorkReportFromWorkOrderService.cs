/*
 * Creates a WorkReport from a given WorkOrder.
 */
using CyveRo.Mobile.Core.Models;

namespace CyveRo.Mobile.Core.Sal
{
    public interface IWorkReportFromWorkOrderService
    {
        WorkReport CreateWorkReport(WorkOrder workOrder);
    }
}
