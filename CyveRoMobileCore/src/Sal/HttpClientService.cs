/*
 * Wraps one HttpClient to send JSON GET and POST requests and multipart uploads, returning the
 * response body as a string or a byte array. Each public method builds an HttpRequestMessage
 * through a Create...RequestMessage helper. Those helpers set no-cache, a JSON Accept header, a
 * UTF-8 charset, an optional bearer Authorization header and an optional locale header and cookie.
 * Every response passes through ThrowIfHttpError before its body is read, and that method turns a
 * failing status into a GMException with a translated message. Request and response are disposed
 * in a finally block, and failures are traced and rethrown.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

using MvvmCross.Logging;

using DMA.Common.Enums;
using DMA.Common.Errors;
using DMA.Common.Format;

using CyveRo.Mobile.Core.Exceptions;
using CyveRo.Mobile.Core.Interfaces;

namespace CyveRo.Mobile.Core.Sal
{
    public class HttpClientService : IHttpClientService
    {
        /// <summary>
        /// This timeout goes to the handler factory and is not set on HttpClient.Timeout, so how it
        /// bounds a request depends on the handler the factory builds.
        /// </summary>
        private static readonly TimeSpan DefaultTimeout = TimeSpan.FromSeconds(60);

        private static readonly string Header_Bearer = "Bearer";
        private static readonly string HeaderAccept_ApplicationJson = "application/json";
        private static readonly string HeaderAcceptCharset_Utf8 = "utf-8";
        /// <summary>
        /// Used both when the handler is built and as the NoCache value of every request's
        /// Cache-Control header.
        /// </summary>
        private static readonly bool IsDisableCaching = true;

        private readonly IBackOfficeParametersService backOfficeParametersService;
        /// <summary>
        /// Created once in the constructor and reused by all calls on this instance; only per-call
        /// requests and responses are disposed, never the client.
        /// </summary>
        private readonly HttpClient httpClient;
        private readonly IHttpMessageHandlerFactory httpMessageHandlerFactory;
        private readonly IJsonParser jsonParser;
        private readonly IMvxLog mvxLog;
        private readonly ITranslationsService transService;

        public HttpClientService(IBackOfficeParametersService backOfficeParametersService,
                                 IHttpMessageHandlerFactory httpMessageHandlerFactory,
                                 IJsonParser jsonParser,
                                 IMvxLogProvider mvxLogProvider,
                                 ITranslationsService transService)
        {
            this.backOfficeParametersService = backOfficeParametersService;
            this.httpMessageHandlerFactory = httpMessageHandlerFactory;
            // The handler is built first so the factory's timeout and caching settings apply to
            // every request sent through this client.
            httpClient = new HttpClient(this.httpMessageHandlerFactory.CreateHttpMessageHandler(DefaultTimeout, IsDisableCaching, false));
            this.jsonParser = jsonParser;
            // The log category is the runtime type name, so a subclass logs under its own name.
            mvxLog = mvxLogProvider.GetLogFor(GetType().Name);
            this.transService = transService;
        }

        /// <summary>
        /// Returns the body as raw bytes through GetFileAsync; any exception, including a
        /// GMException from the status check or a cancellation, is traced with its stack and
        /// rethrown unchanged by the bare throw.
        /// </summary>
        public async Task<byte[]> GetFileItemAsync(Uri uri, string bearer, string locale, CancellationToken cancellationToken)
        {
            try
            {
                return await GetFileAsync(uri, bearer, locale, cancellationToken);
            }
            catch (Exception ex)
            {
                mvxLog.Trace(ex.Message);
                mvxLog.Trace(ex.StackTrace);
                throw;
            }
        }

        /// <summary>
        /// String counterpart of GetFileItemAsync; GetAsync has no catch of its own, so GET
        /// failures are logged here.
        /// </summary>
        public async Task<string> GetItemAsync(Uri uri, string bearer, string locale, CancellationToken cancellationToken)
        {
            try
            {
                return await GetAsync(uri, bearer, locale, cancellationToken);
            }
            catch (Exception ex)
            {
                mvxLog.Trace(ex.Message);
                mvxLog.Trace(ex.StackTrace);
                throw;
            }
        }

        /// <summary>
        /// Sends requestContent as a JSON body and returns the response body as text.
        /// HttpResponseMessage is the type tried when reading a message from a 401 or 403 body.
        /// </summary>
        public async Task<string> PostAsync(string requestContent, Uri uri, string bearer, string locale, CancellationToken cancellationToken)
        {
            HttpRequestMessage httpRequestMessage = null;
            HttpResponseMessage httpResponseMessage = null;
            try
            {
                httpRequestMessage = CreatePostHttpRequestMessage(uri, bearer, locale, requestContent);
                httpResponseMessage = await httpClient.SendAsync(httpRequestMessage, cancellationToken);
                // Must come before reading the body: on a failing status it throws, so no body is
                // returned as a result.
                await ThrowIfHttpError<HttpResponseMessage>(httpResponseMessage);

                var contentResult = await httpResponseMessage.Content.ReadAsStringAsync();

                return contentResult;
            }
            catch (Exception ex)
            {
                mvxLog.Trace(ex.Message);
                mvxLog.Trace(ex.StackTrace);
                throw;
            }
            finally
            {
                // Disposing the request also disposes its StringContent; the null checks cover a
                // throw before either variable was assigned.
                httpRequestMessage?.Dispose();
                httpResponseMessage?.Dispose();
            }
        }

        /// <summary>
        /// Uploads multipart form data. The caller's multipartFormDataContent becomes the request
        /// content and is disposed with the request in the finally block, so it can't be reused
        /// after this call. SendFileResult is the type tried for a 401 or 403 message.
        /// </summary>
        public async Task<string> PostFileAsync(MultipartFormDataContent multipartFormDataContent, Uri uri, string bearer, string locale, CancellationToken cancellationToken)
        {
            HttpRequestMessage httpRequestMessage = null;
            HttpResponseMessage httpResponseMessage = null;
            try
            {
                httpRequestMessage = CreatePostHttpFileRequestMessage(uri, bearer, locale, multipartFormDataContent);
                httpResponseMessage = await httpClient.SendAsync(httpRequestMessage, cancellationToken);
                await ThrowIfHttpError<SendFileResult>(httpResponseMessage);

                var contentResult = await httpResponseMessage.Content.ReadAsStringAsync();

                return contentResult;
            }
            catch (Exception ex)
            {
                mvxLog.Trace(ex.Message);
                mvxLog.Trace(ex.StackTrace);
                throw;
            }
            finally
            {
                httpRequestMessage?.Dispose();
                httpResponseMessage?.Dispose();
            }
        }

        private static string GetStatusCodeStr(HttpStatusCode statusCode, Uri errorUrl)
        {
            if (errorUrl != null)
                return string.Format(System.Globalization.CultureInfo.CurrentCulture,
                                     "Server return http code {0} ({1}) for url {2}",
                                     statusCode,
                                     (int)statusCode,
                                     errorUrl.AbsoluteUri);

            return string.Format(System.Globalization.CultureInfo.CurrentCulture,
                                 "Server return http code {0} ({1})",
                                 statusCode,
                                 (int)statusCode);
        }

        /// <summary>
        /// Adds the culture cookie only when the back office HTTP parameters enable it, and the
        /// flag is read on every request. For locale fr-FR the header value is
        /// "cyvero=culture=fr-FR;Path=/;".
        /// </summary>
        private void AddCookie(HttpRequestMessage httpRequestMessage, string locale)
        {
            if (backOfficeParametersService.GetHttpClientParameters().IsAddLocaleCookieInRequestHeader)
            {
                var result = new StringBuilder();
                result.Append("cyvero=culture=");
                result.Append(locale);
                result.Append(";Path=/;");

                httpRequestMessage.Headers.Add("Cookie", result.ToString());
            }
        }

        /// <summary>
        /// Builds a GET request. The same headers are set again in both POST builders, so a header
        /// change has to be made in all three.
        /// </summary>
        private HttpRequestMessage CreateGetHttpRequestMessage(Uri uri, string bearer, string locale)
        {
            var httpRequestMessage = new HttpRequestMessage(HttpMethod.Get, uri);
            httpRequestMessage.Headers.CacheControl = new CacheControlHeaderValue { NoCache = IsDisableCaching };
            httpRequestMessage.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue(HeaderAccept_ApplicationJson));
            httpRequestMessage.Headers.AcceptCharset.Add(new StringWithQualityHeaderValue(HeaderAcceptCharset_Utf8));

            // The token is URL-encoded before it goes into the header, so characters such as '+'
            // or '/' are sent percent-encoded; a null or empty bearer sends no Authorization
            // header.
            if (!string.IsNullOrEmpty(bearer))
                httpRequestMessage.Headers.Authorization = new AuthenticationHeaderValue(Header_Bearer, WebUtility.UrlEncode(bearer));

            // The locale feeds both Accept-Language and, when enabled, the culture cookie; a null
            // or empty locale skips both.
            if (!string.IsNullOrEmpty(locale))
            {
                httpRequestMessage.Headers.AcceptLanguage.Add(new StringWithQualityHeaderValue(locale));
                AddCookie(httpRequestMessage, locale);
            }

            return httpRequestMessage;
        }

        /// <summary>
        /// Same headers as the GET builder; the multipart content is attached as it is and keeps
        /// its own boundary content type.
        /// </summary>
        private HttpRequestMessage CreatePostHttpFileRequestMessage(Uri uri, string bearer, string locale, MultipartFormDataContent contentData)
        {
            var httpRequestMessage = new HttpRequestMessage(HttpMethod.Post, uri);
            httpRequestMessage.Headers.CacheControl = new CacheControlHeaderValue { NoCache = IsDisableCaching };
            httpRequestMessage.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue(HeaderAccept_ApplicationJson));
            httpRequestMessage.Headers.AcceptCharset.Add(new StringWithQualityHeaderValue(HeaderAcceptCharset_Utf8));

            if (!string.IsNullOrEmpty(bearer))
                httpRequestMessage.Headers.Authorization = new AuthenticationHeaderValue(Header_Bearer, WebUtility.UrlEncode(bearer));

            if (!string.IsNullOrEmpty(locale))
            {
                httpRequestMessage.Headers.AcceptLanguage.Add(new StringWithQualityHeaderValue(locale));
                AddCookie(httpRequestMessage, locale);
            }

            httpRequestMessage.Content = contentData;

            return httpRequestMessage;
        }

        private HttpRequestMessage CreatePostHttpRequestMessage(Uri uri, string bearer, string locale, string contentData)
        {
            var httpRequestMessage = new HttpRequestMessage(HttpMethod.Post, uri);
            httpRequestMessage.Headers.CacheControl = new CacheControlHeaderValue { NoCache = IsDisableCaching };
            httpRequestMessage.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue(HeaderAccept_ApplicationJson));
            httpRequestMessage.Headers.AcceptCharset.Add(new StringWithQualityHeaderValue(HeaderAcceptCharset_Utf8));

            if (!string.IsNullOrEmpty(bearer))
                httpRequestMessage.Headers.Authorization = new AuthenticationHeaderValue(Header_Bearer, WebUtility.UrlEncode(bearer));

            if (!string.IsNullOrEmpty(locale))
            {
                httpRequestMessage.Headers.AcceptLanguage.Add(new StringWithQualityHeaderValue(locale));
                AddCookie(httpRequestMessage, locale);
            }

            // StringContent encodes the text as UTF-8 and sets text/plain; the next line replaces
            // that with application/json, which carries no charset parameter.
            httpRequestMessage.Content = new StringContent(contentData);
            httpRequestMessage.Content.Headers.ContentType = new MediaTypeHeaderValue(HeaderAccept_ApplicationJson);

            return httpRequestMessage;
        }

        /// <summary>
        /// Used by GetItemAsync. It has no catch, so errors reach the public wrapper, which logs
        /// them.
        /// </summary>
        private async Task<string> GetAsync(Uri uri, string bearer, string locale, CancellationToken cancellationToken)
        {
            HttpRequestMessage httpRequestMessage = null;
            HttpResponseMessage httpResponseMessage = null;
            try
            {
                httpRequestMessage = CreateGetHttpRequestMessage(uri, bearer, locale);
                httpResponseMessage = await httpClient.SendAsync(httpRequestMessage, cancellationToken);
                await ThrowIfHttpError<HttpResponseMessage>(httpResponseMessage);

                var content = await httpResponseMessage.Content.ReadAsStringAsync();
                return content;
            }
            finally
            {
                httpRequestMessage?.Dispose();
                httpResponseMessage?.Dispose();
            }
        }

        /// <summary>
        /// Byte-array counterpart of GetAsync, used by GetFileItemAsync.
        /// </summary>
        private async Task<byte[]> GetFileAsync(Uri uri, string bearer, string locale, CancellationToken cancellationToken)
        {
            HttpRequestMessage httpRequestMessage = null;
            HttpResponseMessage httpResponseMessage = null;
            try
            {
                httpRequestMessage = CreateGetHttpRequestMessage(uri, bearer, locale);
                httpResponseMessage = await httpClient.SendAsync(httpRequestMessage, cancellationToken);
                await ThrowIfHttpError<HttpResponseMessage>(httpResponseMessage);

                var content = await httpResponseMessage.Content.ReadAsByteArrayAsync();
                return content;
            }
            finally
            {
                httpRequestMessage?.Dispose();
                httpResponseMessage?.Dispose();
            }
        }

        /// <summary>
        /// Reads the body as a RequestResult and returns its Error. An empty body, invalid JSON or
        /// a result without an Error all give null, because any exception here is swallowed.
        /// </summary>
        private async Task<IGmError> GetGmError(HttpResponseMessage httpResponseMessage)
        {
            IGmError ret = null;
            try
            {
                var response = await httpResponseMessage.Content.ReadAsStringAsync();
                var requestResult = await jsonParser.DeserializeAsync<RequestResult>(response);
                if (requestResult != null && requestResult.Error != null)
                    ret = requestResult?.Error;
            }
            catch (Exception)
            {
                ret = null;
            }
            return ret;
        }

        /// <summary>
        /// Deserializes the body as T and takes Error.Message only when that object is a
        /// RequestResult. In every other case, including a parse failure, it returns an empty
        /// string and the caller uses its fallback label.
        /// </summary>
        private async Task<string> GetUnauthorizedMessage<T>(HttpResponseMessage httpResponseMessage) where T : class, new()
        {
            string ret = string.Empty;
            try
            {
                var response = await httpResponseMessage.Content.ReadAsStringAsync();
                var result = await jsonParser.DeserializeAsync<T>(response);
                var requestResult = result as RequestResult;
                if (requestResult != null && requestResult.Error != null)
                    ret = requestResult.Error.Message ?? string.Empty;
            }
            catch (Exception)
            {
                ret = string.Empty;
            }
            return ret;
        }

        /// <summary>
        /// Returns normally for success codes and throws a GMException otherwise; T only picks the
        /// type used to read a 401 or 403 message body.
        /// </summary>
        private async Task ThrowIfHttpError<T>(HttpResponseMessage resp)
                where T : class, new()
        {
            if (!resp.IsSuccessStatusCode)
            {
                switch (resp.StatusCode)
                {
                    // A 406 is not treated as an error: the method returns, and the caller reads
                    // and returns the body.
                    case HttpStatusCode.NotAcceptable:
                        break;

                    // For 401 and 403 a structured error from the body comes first. Otherwise the
                    // message comes from GetUnauthorizedMessage, or from the not-allowed label if
                    // that is empty, with the status text as StackTrace and Authentication as the
                    // type.
                    case HttpStatusCode.Unauthorized:
                    case HttpStatusCode.Forbidden:
                        {
                            var error = await GetGmError(resp);
                            if (error != null)
                                throw new GMException(error);
                            else
                            {
                                var message = await GetUnauthorizedMessage<T>(resp);

                                if (string.IsNullOrEmpty(message))
                                    message = transService.GetLabel(Label.Err_OperationNotAllowed);
                    
                                var err = new GmSimpleError
                                {
                                    Message = message,
                                    StackTrace = GetStatusCodeStr(resp.StatusCode, resp.RequestMessage.RequestUri),
                                    ErrorType = GmErrorType.Authentication
                                };
                                throw new GMException(err);
                            }
                        }

                    case HttpStatusCode.NoContent:
                        var err1 = new GmSimpleError
                        {
                            Message = transService.GetLabel(Label.ErrNoContent),
                            StackTrace = GetStatusCodeStr(resp.StatusCode, resp.RequestMessage.RequestUri),
                            ErrorType = GmErrorType.Authentication
                        };
                        throw new GMException(err1);

                    // Any other failing status, such as 500 or 404, becomes a ServerError with the
                    // generic operation-failed label and the status text for diagnosis.
                    default:
                        var err2 = new GmSimpleError
                        {
                            Message = transService.GetLabel(Label.ErrOperationFailed),
                            StackTrace = GetStatusCodeStr(resp.StatusCode, resp.RequestMessage.RequestUri),
                            ErrorType = GmErrorType.ServerError,
                            ErrorSubtype = GmErrorSubtype.Default
                        };
                        throw new GMException(err2);
                }
            }
        }
    }
}
