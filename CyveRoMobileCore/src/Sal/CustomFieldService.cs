/*
 * Supplies lookup lists for work-order creation and fetches custom fields from the back office.
 * LoadNotAsync fills the work type, operating status, requester and priority lists synchronously
 * from the database, partitioned by newControlService.WorkOrderCreationBodyId. Until it runs, the
 * lists are empty.
 */
using DMA.Common.Models;
using CyveRo.Mobile.Core.Interfaces;
using CyveRo.Mobile.Core.Models;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CyveRo.Mobile.Core.Sal
{
    public class CustomFieldService : ICustomFieldService
    {
        #region PRIVATE FIELDS

        readonly IBackOfficeComFactory boComFact;
        readonly IDBService dbService;
        readonly INewControlService newControlService;
        readonly ITypeToUrlService typeToUrlService;

        private List<OperatingStatus> operatingStatus = new List<OperatingStatus>();
        private List<WorkPriority> priorities = new List<WorkPriority>();
        private List<Requester> requesters = new List<Requester>();
        private List<WorkType> workTypes = new List<WorkType>();

        #endregion PRIVATE FIELDS

        #region PUBLIC PROPERTIES

        /// <summary>
        /// Never returns null. If the database gave null, a new empty list is returned on each
        /// read, and that list is not stored. Otherwise callers get the cached list itself, so
        /// changes they make to it are visible to later readers.
        /// </summary>
        public List<OperatingStatus> OperatingStatuses => operatingStatus ?? new List<OperatingStatus>();

        public List<WorkPriority> Priorities => priorities ?? new List<WorkPriority>();

        public List<Requester> Requesters => requesters ?? new List<Requester>();

        public List<WorkType> WorkTypes => workTypes ?? new List<WorkType>();

        #endregion PUBLIC PROPERTIES

        #region CONSTRUCTOR

        public CustomFieldService(IDBService dbService, ITypeToUrlService typeToUrlService, IBackOfficeComFactory boComFact, INewControlService newControlService)
        {
            this.dbService = dbService;
            this.typeToUrlService = typeToUrlService;
            this.boComFact = boComFact;
            this.newControlService = newControlService;
        }

        #endregion CONSTRUCTOR

        /// <summary>
        /// Asks the back-office client for the custom fields at the URL built from the given
        /// work-request reference.
        /// </summary>
        public virtual async Task<List<CustomFieldMobile>> GetCustomFieldsWRToWO(int refWR)
        {
            return await boComFact.GetBOComService().GetItemsAsync<CustomFieldMobile>(typeToUrlService.WSCustomField(refWR));
        }

        public void LoadNotAsync()
        {
            // All four lists use the partition id that is current at call time. Calling this again
            // after that id changes reloads them.
            workTypes = dbService.GetPartionnedWorkType(newControlService.WorkOrderCreationBodyId);
            operatingStatus = dbService.GetPartionnedOperatingStatus(newControlService.WorkOrderCreationBodyId);
            requesters = dbService.GetPartionnedRequester(newControlService.WorkOrderCreationBodyId);
            priorities = dbService.GetPartionnedPriority(newControlService.WorkOrderCreationBodyId);
        }
    }
}
