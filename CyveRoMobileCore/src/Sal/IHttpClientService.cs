/*
 * Declares the HTTP calls of the core: GET returning bytes or text, and POST of a string or a
 * multipart form returning text. Every call takes a bearer token, a locale and a cancellation
 * token.
 */
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace CyveRo.Mobile.Core.Sal
{
    public interface IHttpClientService
    {
        Task<byte[]> GetFileItemAsync(Uri uri, string bearer, string locale, CancellationToken cancellationToken);
        Task<string> GetItemAsync(Uri uri, string bearer, string locale, CancellationToken cancellationToken);
        Task<string> PostAsync(string requestContent, Uri uri, string bearer, string locale, CancellationToken cancellationToken);
        Task<string> PostFileAsync(MultipartFormDataContent multipartFormDataContent, Uri uri, string bearer, string locale, CancellationToken cancellationToken);
    }
}
