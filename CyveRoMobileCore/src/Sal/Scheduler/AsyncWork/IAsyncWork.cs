/*
 * One disposable unit of scheduled background work, identified by a Guid ticket. It can run, be
 * cancelled, be paused when pausable and be restarted, and it reports whether an exception
 * occurred and whether it is a send.
 */
using System;
using System.Threading.Tasks;

namespace CyveRo.Mobile.Core.Sal.Scheduler.AsyncWork
{
    public interface IAsyncWork : IDisposable
    {
        string CallerName { get; set; }
        bool ExceptionDuringAsyncWork { get; }
        bool IsPaused { get; }
        bool IsSend { get; }
        string ObjectId { get; set; }
        Guid Ticket { get; }

        void Cancel();
        Task<bool> DoAsyncWork();
        bool IsPausable();
        Task Pause();
        void Restart();
    }
}
