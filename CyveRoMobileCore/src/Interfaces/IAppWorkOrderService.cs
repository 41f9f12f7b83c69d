/*
 * Contract for work orders held in the app as AppWorkOrder. It exposes read-only reference lists
 * (bodies, states, priorities, types, technos, issuers, asset and component operating statuses)
 * and default accepted and closure states. It covers create, save and delete, attaching JPEG
 * bytes, removing photos, parts and technicians, and sending through SendWorkOrderAsync, which
 * returns a SendResult.
 */
using CyveRo.Mobile.Core.Models;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CyveRo.Mobile.Core.Interfaces
{
    public interface IAppWorkOrderService
    {
        List<OperatingStatus> AssetOperatingStatus { get; }

        List<Body> Bodies { get; }

        List<OperatingStatus> ComponentOperatingStatus { get; }

        string DefaultAcceptedState { get; }

        string DefaultClosureState { get; }

        List<BackOfficeIssuer> Issuers { get; }

        List<WorkPriority> Priorities { get; }

        List<WorkState> States { get; }

        List<WorkTechno> Technos { get; }

        List<WorkType> WorkTypes { get; }

        Task AddJpegAsync(AppWorkOrder wOrder, byte[] dataImg);

        AppWorkOrder CreateWorkOrder();

        Task DeletePartAsync(AppWorkOrder wOrder, string refPart);

        Task DeletePhotoAsync(AppWorkOrder wOrder, AppWOFile file);

        Task DeleteTechnicianAsync(AppWorkOrder wOrder, string refTechnician);

        Task DeleteWorkOrder(AppWorkOrder wOrder);

        /// <summary>
        /// Deletion is offered both by object and by id string, so callers holding only an id need
        /// not load the work order first.
        /// </summary>
        Task DeleteWorkOrder(string wOrderId);

        /// <summary>
        /// bodyIdByScheme defaults to null, so the one-argument call is valid.
        /// </summary>
        Task<AppWorkOrder> GetAppWorkOrderAsync(string id, string bodyIdByScheme = null);

        Task LoadAsync();

        /// <summary>
        /// Overload of LoadAsync that is scoped by a body id.
        /// </summary>
        Task LoadAsync(string bodyId);

        void LoadDefaulValues();

        Task SaveWorkOrder(AppWorkOrder wOrder);

        Task<SendResult> SendWorkOrderAsync();

        Task VerifyBodyId(string bodyId);

        /// <summary>
        /// Returns an AppWorkOrder for the given new Body; callers should use the returned value.
        /// </summary>
        Task<AppWorkOrder> VerifyWorkOrderOnBodyChange(AppWorkOrder workOrder, Body newBody);

        bool WorkOrderExist(string workOrderId);

        bool WorkOrderIsDirty(AppWorkOrder appWorkOrder);

        int WorkOrdersCount();
    }
}
