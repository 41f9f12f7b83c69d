/*
 * Contract for work requests on the device. It exposes reference lists such as bodies, priorities,
 * types, technos, recipients, requesters and default values, loaded through LoadAsync with or
 * without a body id. Work requests are created, fetched, saved, deleted, checked for changes and
 * sent, photos are added as JPEG bytes or removed, and recipients are removed. It also counts
 * requests, lists their ids by search filters, reads back-office requests and lines, and asks the
 * server side to turn a work request into a work order.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using DMA.Common.Models;
using DMA.Common.ModelsAbstractClass;
using CyveRo.Mobile.Core.Helpers;
using CyveRo.Mobile.Core.Models;

namespace CyveRo.Mobile.Core.Interfaces
{
    public interface IWReqSyncService
    {
        List<OperatingStatus> AssetOperatingStatus { get; }
        List<Body> Bodies { get; }
        List<OperatingStatus> ComponentOperatingStatus { get; }
        List<BodyDefaultValue> DefaultValues { get; }
        List<WorkPriority> Priorities { get; }
        List<BackOfficeRecipient> Recipients { get; }
        List<Requester> Requesters { get; }
        List<WorkTechno> Technos { get; }
        List<WorkType> Types { get; }
        List<BackOfficeWorkingRequestType> WorkingRequestTypes { get; }

        Task AddJpegAsync(AppWorkRequest wRequest, byte[] dataImg);
        /// <summary>
        /// The request is identified by id and sent with its custom fields; the answer comes back
        /// as a WRToWOMobile.
        /// </summary>
        Task<WRToWOMobile> AskWorkRequestToWorkOrder(string workRequestId, IList<AppCustomField> appCustomFields);
        AppWorkRequest CreateWorkRequest(string bodyId);
        AppWorkRequest CreateWorkRequest();
        Task DeletePhotoAsync(AppWorkRequest wRequest, WReqFile file);
        Task DeleteRecipientAsync(AppWorkRequest wRequest, string refRecipient);
        Task DeleteWorkRequestAsync(AppWorkRequest wr);
        /// <summary>
        /// Besides the search text, four flags narrow the list: only my elements, in error, to
        /// send, and with file.
        /// </summary>
        List<ObjectId> GetAllWorkRequestIds(string searchText, bool onlyMyElement, bool inError, bool toSend, bool withFile);
        Task<BackOfficeWorkRequest> GetBackOfficeWorkRequest(string id);
        WorkRequestLine GetBackOfficeWorkRequestLine(string id);
        string GetBodyName(AppWorkRequestMobileAbstract<WRNewWorkRequestRecipient> workRequest);
        /// <summary>
        /// bodyIdByScheme defaults to null, so callers may pass only the id.
        /// </summary>
        Task<AppWorkRequest> GetWorkRequest(string id, string bodyIdByScheme = null);
        WorkRequestLine GetWorkRequestLine(string id);
        Task LoadAsync();
        Task LoadAsync(string bodyId);
        Task SaveWorkRequestAsync(AppWorkRequest wr);
        /// <summary>
        /// SendWorkRequestsAsync takes no arguments and reports the outcome as a SendResult.
        /// </summary>
        Task<SendResult> SendWorkRequestsAsync();
        Task VerifyBodyId(string bodyId);
        /// <summary>
        /// This takes the request and its new body and returns an AppWorkRequest.
        /// </summary>
        Task<AppWorkRequest> VerifyWorkOrderOnBodyChange(AppWorkRequest workRequest, Body newBody);
        bool WorkRequestIsDirty(AppWorkRequest wr);
        int WorkRequestsCount();
        int WorkRequestsToSendCount();
    }
}
