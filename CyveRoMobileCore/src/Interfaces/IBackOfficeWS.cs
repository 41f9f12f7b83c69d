/*
 * Low-level web service contract: typed GET, with or without a cancellation token, raw file GET,
 * typed POST and file sending. Every call takes an explicit Uri plus a request object.
 */
using DMA.Common.Enums;
using DMA.Common.Format;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace CyveRo.Mobile.Core.Interfaces
{
    public interface IBackOfficeWS
    {
        /// <summary>
        /// T must be a reference type with a public parameterless constructor; the second overload
        /// adds a CancellationToken.
        /// </summary>
        Task<T> GetAsync<T>(Uri url, RequestMessage request) where T : class, new();

        Task<T> GetAsync<T>(Uri url, RequestMessage request, CancellationToken cancellationToken) where T : class, new();

        Task<byte[]> GetFileAsync(Uri url, RequestMessage request);

        /// <summary>
        /// productName defaults to null, so most POST calls can leave it out.
        /// </summary>
        Task<TRes> PostAsync<TReq, TRes>(Uri url, RequestMessage request, Product? productName = null) where TReq : class, new() where TRes : class, new();

        /// <summary>
        /// Here the nullable productName has no default and must always be passed, even as null.
        /// </summary>
        Task<SendFileResult> SendFileAsync(Uri url, SendFileRequest request, Product? productName);
    }
}
