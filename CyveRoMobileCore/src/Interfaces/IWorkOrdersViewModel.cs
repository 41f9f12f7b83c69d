/*
 * Declares the command handlers of a work-order list: load, filter by text, delete, and save
 * orders and reports. It also has a sync command that returns a RequestResult.
 */
using DMA.Common.Format;
using CyveRo.Mobile.Core.Models;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CyveRo.Mobile.Core.Interfaces
{
    public interface IWorkOrdersViewModel
    {
        Task ExecuteDeleteWorkOrderCommand(WorkOrder item);
        Task<List<WorkOrder>> ExecuteFilterWorkOrderCommand(string filter);
        Task ExecuteLoadWorkOrdersCommand();
        Task ExecuteSaveWorkOrderCommand(WorkOrder item);
        Task ExecuteSaveWorkReportCommand(WorkReport item);
        Task<RequestResult> ExecuteSyncWorkOrdersCommand();
    }
}
