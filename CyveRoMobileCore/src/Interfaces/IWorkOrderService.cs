/*
 * Declares the work-order and work-report operations of the core: attaching and deleting photos,
 * signatures, parts and technicians, listing work-order ids under filters, and reading the
 * authorized priorities, states, technos, types and operating statuses for a given work order. It
 * also saves orders and reports and sends work reports. Most changes are asynchronous and take the
 * owning WorkOrder or WorkReport as their first argument.
 */
using CyveRo.Mobile.Core.Models;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CyveRo.Mobile.Core.Interfaces
{
    public interface IWorkOrderService
    {
        Task AddJpegAsync(WorkReport wReport, byte[] dataImg);
        Task AddSignatureAsync(WorkOrder wOrder, byte[] dataImg);
        bool AllJobTaskCompleted(WorkReport workReport);
        /// <summary>
        /// This check is asynchronous and receives both the old and the new state, so its answer
        /// can depend on the whole transition rather than only on the target state.
        /// </summary>
        Task<bool> CanChangeWorkOrderToState(WorkReport workReport, WorkState oldState, WorkState state);
        Task DeletePartAsync(WorkOrder wOrder, string refPart);
        Task DeletePhotoAsync(WorkReport wReport, WRFile file);
        Task DeleteSignatureAsync(WorkOrder wOrder, WRSignature sign);
        Task DeleteTechnicianAsync(WorkOrder wOrder, string refTechnician);
        /// <summary>
        /// This is one of two overloads; it takes only the work-order id string, and the next one
        /// takes the WorkOrder object.
        /// </summary>
        Task DeleteWorkReportAsync(string wOrderId);
        Task DeleteWorkReportAsync(WorkOrder wOrder);

        /// <summary>
        /// Returns ObjectId values rather than WorkOrder objects; the eight arguments are the
        /// filter inputs.
        /// </summary>
        IList<ObjectId> GetAllWorkOrdersId(bool myElements, bool modified, bool inError, bool toSync, bool withFile, string searchText, string userId, bool filterByDate);
        WorkOrderLine GetAppWorkOrderLine(string id);
        List<OperatingStatus> GetAuthorizedAssetOperatingStatuses(WorkOrder wOrder);
        List<OperatingStatus> GetAuthorizedComponentOperatingStatuses(WorkOrder wOrder);
        List<WorkPriority> GetAuthorizedPriorities(WorkOrder wOrder);
        List<WorkState> GetAuthorizedStates(WorkOrder wOrder);
        List<WorkTechno> GetAuthorizedTechnos(WorkOrder wOrder);
        List<WorkType> GetAuthorizedWorkTypes(WorkOrder wOrder);
        /// <summary>
        /// Back-office lines and app lines are read by two separate methods from the same kind of
        /// string id.
        /// </summary>
        WorkOrderLine GetBackOfficeWorkOrderLine(string id);
        Task<WorkOrder> GetBackOfficeWorkOrderWithChilds(string id);
        string GetBodyName(WorkOrder workOrder);
        Task<string> GetDefaultAcceptedState(string refBody);
        Task<string> GetDefaultClosureState(string refBody);

        Task<IList<ObjectId>> GetWorkOrdersLightWhere(string search, IList<string> bodyIds);
        int GetWorkOrderToSyncCount();

        Task<WorkReport> GetWorkReportWithChilds(string id);

        bool HasJobTaskParameters();
        Task SaveWorkOrderAsync(WorkOrder wo);
        Task SaveWorkReportAsync(WorkReport wr);
        Task<SendResult> SendWorkReportsAsync();
    }
}
