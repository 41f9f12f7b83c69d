/*
 * Performs the back-office HTTP calls: JSON GET, raw file GET, JSON POST and multipart file
 * upload. Transport goes through IHttpClientService and (de)serialization through IJsonParser.
 * Every call handles failure the same way: the caught exception is turned into an IGmError by the
 * error service, logged, and rethrown as GMException, so callers only ever see that one type. POST
 * and upload dispatch on Product. All POST variants end in the same JSON post. Uploads have two
 * wire layouts: MM, used for GDema and unmatched products, and MX, used for GMaoPlus and Orion.
 */
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using DMA.Common;
using DMA.Common.Errors;
using DMA.Common.Format;
using CyveRo.Mobile.Core.Exceptions;
using CyveRo.Mobile.Core.Interfaces;
using DMA.Common.Enums;

namespace CyveRo.Mobile.Core.Sal.WS
{
    public class BackOfficeWS : IBackOfficeWS
    {
        #region "membres"
        private readonly ICultureAndGlobalizationService cultureAndGlobalization;
        private readonly IErrorService errorService;
        private readonly IHttpClientService httpClientService;
        private readonly IJsonParser jsonParser;
        private readonly ILogsService logsService;
        private readonly ITranslationsService transService;


        /// <summary>
        /// Media type of the JSON data part built by the MM upload.
        /// </summary>
        private static readonly string HeaderAccept_ApplicationJson = "application/json";
        /// <summary>
        /// Disposition type that the MM upload sets by hand on each of its parts.
        /// </summary>
        private static readonly string HeaderValue_Formdata = "form-data";

        #endregion

        #region "constructor"

        public BackOfficeWS(
        ICultureAndGlobalizationService cultureAndGlobalization,
        IErrorService errorService,
        IHttpClientService httpClientService,
        IJsonParser jsonParser,
        ILogsService logsService,
        ITranslationsService transService)

        {
            this.cultureAndGlobalization = cultureAndGlobalization;
            this.errorService = errorService;
            this.httpClientService = httpClientService;
            this.jsonParser = jsonParser;
            this.logsService = logsService;
            this.transService = transService;
        }

        #endregion
        #region get methods
        /// <summary>
        /// Non-cancellable convenience overload; it forwards to the token-taking GetAsync with
        /// CancellationToken.None.
        /// </summary>
        public async Task<T> GetAsync<T>(Uri url, RequestMessage request)
        where T : class, new()
        {
            return await GetAsync<T>(url, request, CancellationToken.None);
        }

        /// <summary>
        /// Pour recupererr une reuete de type Get d'API
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="url"></param>
        /// <param name="request"></param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        public async Task<T> GetAsync<T>(
        Uri url,
        RequestMessage request,
        CancellationToken cancellationToken)
        where T : class, new()
        {
            IGmError err;
            try
            {
                // The raw response text is fetched with the request's auth and language and then
                // deserialized into T; a failure in either step lands in the catch below.
                string content = await httpClientService.GetItemAsync(url, request.Auth, request.Language, cancellationToken);
                T ret = await jsonParser.DeserializeAsync<T>(content);
                return ret;
            }
            catch (Exception e)
            {
                // The caught exception is converted synchronously into the app error model,
                // together with the url that failed.
                err = errorService.GetErrorFromServerException(e, url); // pas de await ici
                // A cancelled request skips logging but is still rethrown as GMException, so
                // cancellation reaches callers wrapped rather than as OperationCanceledException.
                if (!cancellationToken.IsCancellationRequested) await logsService.AddLogAsync(err);
                throw new GMException(err);

            }
        }

        /// <summary>
        /// Pour recuperer un fichier
        /// </summary>
        /// <param name="url"></param>
        /// <param name="request"></param>
        /// <returns></returns>
        public async Task<byte[]> GetFileAsync(Uri url, RequestMessage request)
        {
            IGmError err;
            try
            {
                // Returns the body bytes without parsing; this call has no token and, unlike
                // GetAsync, logs every failure.
                byte[] ret = await httpClientService.GetFileItemAsync(url, request.Auth, request.Language, CancellationToken.None);
                return ret;
            }
            catch (Exception e)
            {
                err = errorService.GetErrorFromServerException(e, url); // pas de await ici
                await logsService.AddLogAsync(err);
                throw new GMException(err);
            }

        }

        #endregion
        #region post methods

        /// <summary>
        /// GDema goes to MM, GMaoPlus to MX and Orion to OM, and a null or any other product falls
        /// through to MM; since MM and OM forward to MX, every path ends in the same JSON post.
        /// </summary>
        public async Task<TRes> PostAsync<TReq, TRes>(
            Uri url,
            RequestMessage request,
            Product? productName)
            where TReq : class, new()
            where TRes : class, new()

        {
            if (productName == Product.GDema)
                return await PostAsyncMM<TReq, TRes>(url, request);
            if (productName == Product.GMaoPlus)
                return await PostAsyncMX<TReq, TRes>(url, request);
            if (productName == Product.Orion)
                return await PostAsyncOM<TReq, TRes>(url, request);
            return await PostAsyncMM<TReq, TRes>(url, request);
        }

        /// <summary>
        /// Same dispatch as PostAsync, but here the variants differ on the wire: GDema and null or
        /// unmatched products use the MM layout with a JSON data part, while GMaoPlus and Orion use
        /// the MX layout with plain string fields.
        /// </summary>
        public async Task<SendFileResult> SendFileAsync(
            Uri url,
            SendFileRequest request,
            Product? productName)
        {
            if (productName == Product.GDema)
                return await SendFileAsyncMM(url, request);
            if (productName == Product.GMaoPlus)
                return await SendFileAsyncMX(url, request);
            if (productName == Product.Orion)
                return await SendFileAsyncOM(url, request);
            return await SendFileAsyncMM(url, request);
        }
        async Task<TRes> PostAsyncMM<TReq, TRes>(
            Uri url,
            RequestMessage request)
            where TReq : class, new()
            where TRes : class, new()

        {
            return await PostAsyncMX<TReq, TRes>(url, request); // Pour l'instant on europose Multi Models
        }

        /// <summary>
        /// The single JSON post that every product path of PostAsync ends in.
        /// </summary>
        async Task<TRes> PostAsyncMX<TReq, TRes>(
        Uri url,
        RequestMessage request)
        where TReq : class, new()
        where TRes : class, new()
        {
            IGmError err;
            try
            {
                // The whole request message becomes the JSON body, and its auth and language are
                // also handed to the transport.
                string contentData = await jsonParser.SerializeAsync(request);
                string res = await httpClientService.PostAsync(contentData, url, request.Auth, request.Language, CancellationToken.None);
                // A reply that fails to parse ends in the same catch as a transport failure, so
                // both surface as GMException.
                TRes ret = await jsonParser.DeserializeAsync<TRes>(res);
                return ret;
            }
            catch (Exception e)
            {
                err = errorService.GetErrorFromServerException(e, url); // pas de await ici
                await logsService.AddLogAsync(err);
                throw new GMException(err);
            }
        }

        async Task<TRes> PostAsyncOM<TReq, TRes>(
        Uri url,
        RequestMessage request)
        where TReq : class, new()
        where TRes : class, new()
        {
            return await PostAsyncMX<TReq, TRes>(url, request); // Pour l'instant on exposoe Multi Modles
        }

        /// <summary>
        /// Builds a two-part body, a JSON data part holding the object reference and then the file
        /// part, in that order, since multipart content keeps insertion order.
        /// </summary>
        async Task<SendFileResult> SendFileAsyncMM(
            Uri url,
            SendFileRequest request)
        {
            using (var content = new MultipartFormDataContent())
            {
                IGmError err;
                try
                {
                    // The doubled braces yield literal braces, so NameRefObject woId and RefObject
                    // 42 give { "woId": "42" }; both values are inserted verbatim.
                    var jsonContent = new StringContent(string.Format(System.Globalization.CultureInfo.CurrentCulture,
                        "{{ \"{0}\": \"{1}\" }}", request.NameRefObject, request.RefObject),
                        System.Text.Encoding.UTF8,
                        HeaderAccept_ApplicationJson);
                    // The JSON part is named data in its form-data disposition.
                    jsonContent.Headers.ContentDisposition = new ContentDispositionHeaderValue(HeaderValue_Formdata) { Name = "data" };
                    content.Add(jsonContent);

                    // The file bytes come from GetFile; the part carries the request's content
                    // type, form name FormFileName and file name NameFile.
                    var contentFile = new ByteArrayContent(request.GetFile());
                    contentFile.Headers.ContentType = new MediaTypeHeaderValue(request.ContentType);
                    contentFile.Headers.ContentDisposition = new ContentDispositionHeaderValue(HeaderValue_Formdata)
                    { FileName = request.NameFile, Name = request.FormFileName };
                    content.Add(contentFile);


                    // The assembled body goes to the transport with the request's auth and
                    // language, and the reply is parsed into SendFileResult.
                    string res = await httpClientService.PostFileAsync(content, url, request.Auth, request.Language, CancellationToken.None);
                    SendFileResult ret = await jsonParser.DeserializeAsync<SendFileResult>(res);
                    return ret;
                }
                catch (Exception e)
                {
                    err = errorService.GetErrorFromServerException(e, url); // pas de await ici
                    await logsService.AddLogAsync(err);
                    throw new GMException(err);
                }
                finally
                {
                    if (content != null) content.Dispose();
                }
            }
        }

        /// <summary>
        /// Builds a body of plain string fields instead of a JSON part: the reference, an optional
        /// date, then the file.
        /// </summary>
        async Task<SendFileResult> SendFileAsyncMX(
                Uri url,
                SendFileRequest request)
        {

            using (var content = new MultipartFormDataContent
           {
                    // Il faut pas d'entête pour une chaine de caractères
                    { new StringContent(request.RefObject), string.Format(System.Globalization.CultureInfo.CurrentCulture,
                                        "\"{0}\"", request.NameRefObject) }
             })
            {
                IGmError err;
                try
                {
                    // The date field is added only when a field name is given and FileDate differs
                    // from the default DateTimeOffset; the culture service formats it as local ISO
                    // text.
                    if (!string.IsNullOrEmpty(request.FileDateName) && request.FileDate != new DateTimeOffset())
                    {
                        string dateStr = cultureAndGlobalization.ToLocalIsoFormat(request.FileDate);
                        content.Add(new StringContent(dateStr), string.Format(System.Globalization.CultureInfo.CurrentCulture,
                                        "\"{0}\"", request.FileDateName));
                    }
                    ByteArrayContent contentFile = new ByteArrayContent(request.GetFile());
                    contentFile.Headers.ContentType = new MediaTypeHeaderValue(request.ContentType);
                    // The file part gets FormFileName as its form name and NameFile as its file
                    // name, each wrapped in double quotes like the other field names; its content
                    // type comes from the request.
                    content.Add(contentFile,
                        string.Format(System.Globalization.CultureInfo.CurrentCulture,
                            "\"{0}\"", request.FormFileName),
                        string.Format(System.Globalization.CultureInfo.CurrentCulture,
                            "\"{0}\"", request.NameFile));

                    // From here the flow matches MM: post the body, parse SendFileResult, and
                    // convert, log and rethrow any failure raised inside the try.
                    string res = await httpClientService.PostFileAsync(content, url, request.Auth, request.Language, CancellationToken.None);
                    SendFileResult ret = await jsonParser.DeserializeAsync<SendFileResult>(res);
                    return ret;
                }
                catch (Exception e)
                {
                    err = errorService.GetErrorFromServerException(e, url); // pas de await ici
                    await logsService.AddLogAsync(err);
                    throw new GMException(err);
                }
                finally
                {
                    if (content != null) content.Dispose();
                }
            }
        }

        async Task<SendFileResult> SendFileAsyncOM(
        Uri url,
        SendFileRequest request)
        {
            return await SendFileAsyncMX(url, request); // Pour l'instant on exposoe Multi Modles
        }

        #endregion
    }
}
