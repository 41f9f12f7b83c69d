/*
 * Asynchronously reports whether a server URL is available, honouring a cancellation token.
 */
using System;
using System.Threading.Tasks;

namespace CyveRo.Mobile.Core.Interfaces
{
    public interface IBackOfficeReachability
    {
        Task<bool> IsServerAvailableAsync(Uri url, System.Threading.CancellationToken cancellationToken);
    }
}
