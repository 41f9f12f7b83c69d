/*
 * Contract for wiping local data on a network change, society change, sync-object clear or user
 * disconnect, and for resetting last sync dates.
 */
using DMA.Common.Enums;
using System.Threading.Tasks;

namespace CyveRo.Mobile.Core.Interfaces
{
    public interface IClearDataService
    {
        /// <summary>
        /// The Label is nullable, so passing a message is optional.
        /// </summary>
        Task<bool> CanDeleteUserData(Label? mess);

        Task ClearDataForChangeNetworkAsync();

        Task ClearDataForChangeSocietyAsync();

        Task ClearDataForClearSyncObjectsAsync();

        Task ClearDataForUserDisconnectedAsync();

        Task DisconnectUser();

        void ResetLastSyncDates();
    }
}
