using System;
using System.Threading.Tasks;
using CyveRo.Mobile.Core.Models;
using DMA.Common.Models;
using DMA.Common.Interfaces;

namespace CyveRo.Mobile.Core.Interfaces
{
    /// <summary>
    /// Tracks the last sync date for items of type TItem, so that only the changes made since that
    /// date are fetched.
    /// </summary>
    public interface IDeltaSyncService<TItem> where TItem : IDeltaSyncItem
    {
        /// <summary>
        /// Obtient ou modifie la date du dernière synhronisation. (en UTC)
        /// </summary>
        DateTime LastSyncDate { get; set; }

        /// <summary>
        /// Obtient la date du dernière synhronisation en cours ou bien la dernière synhronisation. (en UTC)
        /// </summary>
        /// <returns>La date de la dernière synhronisation</returns>
        Task<DateTime> InitSyncDate();

        /// <summary>
        /// Réinitialiser la date du dernière synhronisation.
        /// </summary>
        void ResetLastSyncDate();
    }
}
