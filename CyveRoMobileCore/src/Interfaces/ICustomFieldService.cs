/*
 * Exposes lists of operating statuses, priorities, requesters and work types alongside a
 * synchronous load method, and fetches custom fields asynchronously from an int work request
 * reference.
 */
using DMA.Common.Models;
using CyveRo.Mobile.Core.Models;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CyveRo.Mobile.Core.Interfaces
{
    public interface ICustomFieldService
    {
        List<OperatingStatus> OperatingStatuses { get; }

        List<WorkPriority> Priorities { get; }

        List<Requester> Requesters { get; }

        List<WorkType> WorkTypes { get; }

        void LoadNotAsync();
        
        Task<List<CustomFieldMobile>> GetCustomFieldsWRToWO(int refWR);
    }
}
