/*
 * Contract for a paginated sync of one business entity type, whose result type must implement
 * ISyncItemResult for that entity and have a parameterless constructor. A run can be started with
 * or without a progress flag or with a treatment ticket Guid, and can be paused, restarted and
 * checked through IsPaused.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using DMA.Common.Interfaces;
using CyveRo.Mobile.Core.Models;

namespace CyveRo.Mobile.Core.Interfaces
{
    public interface IPaginatedSyncService<TItem, TSyncResult> where TItem : IBusinessEntity where TSyncResult : ISyncItemResult<TItem>, new()
    {
        bool IsPaused { get; }

        Task Pause();
        void Restart();
        void ShowNewProgressView(string message);
        Task SyncItems(bool isDisplayProgress, CancellationToken cancellationToken);
        Task SyncItems(CancellationToken cancellationToken);
        Task SyncItems(Guid treatmentTicket, CancellationToken cancellationToken);
    }
}
