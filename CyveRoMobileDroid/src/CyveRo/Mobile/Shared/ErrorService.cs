using CyveRo.Mobile.Core.Interfaces;

namespace CyveRo.Mobile.Shared
{
#nullable enable

    using DMA.Common.Enums;
    using DMA.Common.Errors;
    using CyveRo.Mobile.Core.Exceptions;
    using CyveRo.Mobile.Core.Helpers;
    using Java.Security.Cert;
    using Javax.Net.Ssl;
    using System;
    using System.Globalization;
    using System.Net;
    using System.Net.Http;
    using System.Net.Sockets;
    using System.Threading;

    /// <summary>
    /// VELRIVIA Error Service
    /// </summary>
    public class ErrorService : IErrorService
    {
        private readonly ITranslationsService transService;

        public ErrorService(ITranslationsService transService)
        {
            this.transService = transService;
        }

        /// <summary>
        /// Méthode permettant de recuperer l'erreur à partir de l'exception déclenchée
        /// </summary>
        public IGmError? GetErrorFromServerException(Exception exception, Uri? url, CancellationToken cancellationToken)
        {
            // Stays null only when exception is null; every other branch below assigns an error.
            IGmError? err = null;

            if (exception != null)
            {
                // GmException
                if (exception is GMException gmException)
                    err = gmException.Error;

                // OperationCanceledException
                else if (exception is OperationCanceledException operationCanceledException)
                {
                    // Only cancelling the caller's own token counts as a user cancel.
                    // CancellationToken.None can never be cancelled, and a cancel from any other
                    // token, such as a client timeout, is treated as the server not answering.
                    if (cancellationToken != CancellationToken.None && operationCanceledException.CancellationToken == cancellationToken)
                        err = CanceledByUserException();
                    else
                        // The server is offline
                        err = ServerNotRespondingException(exception);
                }

                // SocketException
                else if (exception is SocketException)
                {
                    // http://msdn.microsoft.com/en-us/library/windows/desktop/ms740668(v=vs.85).aspx
                    // The attempt to connect timed out
                    err = ServerNotRespondingException(exception);
                }

                // WebException
                else if (exception is WebException webException)
                {
                    if (webException.Status == WebExceptionStatus.SecureChannelFailure)
                        // The connection was forcibly closed by the remote host
                        err = ServerReturnSslError(exception);
                    else
                        // The server is offline
                        err = ServerNotRespondingException(exception);
                }

                // HttpRequestException
                else if (exception is HttpRequestException)
                {
                    // Only a socket timeout wrapped in HttpRequestException counts as the server
                    // not responding. Any other HttpRequestException becomes PARAM/ERROR_DATAS,
                    // which reachability checks still treat as a reachable host.
                    if (exception.InnerException != null && exception.InnerException is Java.Net.SocketTimeoutException)
                        err = ServerNotRespondingException(exception);
                    else
                        err = ServerReturnError(exception);
                }

                else if (exception is Newtonsoft.Json.JsonException)
                    err = ServerReturnBadJson(exception);

                // List of exception that we can encountered when we call throw a wsis waitting for a response from the server
                // Exemple : unplug call, screen is turnoff and stop the call ...
                else if (exception is Java.Net.ConnectException
                    || exception is Java.Net.SocketTimeoutException
                    || exception is Java.Net.SocketException
                    || exception is Java.Net.UnknownHostException
                    || exception is NullReferenceException)
                    err = ServerNotRespondingException(exception);

                else if (exception is Java.IO.IOException javaIOException && javaIOException.Message == "Canceled")
                    err = CanceledByUserException();

                // List of java ssl certificat exepton
                else if (exception is CertPathValidatorException || exception is SSLException)
                    err = ServerReturnSslError(exception);

                else
                    err = ServerReturnUnknownError(exception);

                // The cast assumes every error built in this class is a GmSimpleError. GMException
                // errors are excluded because they come from elsewhere and keep their own content.
                // The result reads "Url: <absolute uri>", a newline, then the previous StackTrace
                // text.
                if (err != null && url != null && !(exception is GMException))
                {
                    ((GmSimpleError)err).StackTrace = string.Format(CultureInfo.CurrentCulture, "Url: {0}", url.AbsoluteUri) + StringHelper.NewLine + ((GmSimpleError)err).StackTrace;
                }
            }
            return err;
        }

        /// <summary>
        /// Le server n'est pas disponible il n'export pas de service
        /// </summary>
        /// <param name="exception">Exception d'origine</param>
        /// <returns>GM Error</returns>
        private IGmError ServerNotRespondingException(Exception exception)
        {
            GmSimpleError err = new() { Message = transService.GetLabel(Label.MSG_COMM_ANALYSE) };

            // StackTrace holds only the exception message, not the real stack trace.
            err.StackTrace = exception.Message;
            err.ErrorType = GmErrorType.COMM;
            err.ErrorSubtype = GmErrorSubtype.NOT_READY;

            return err;
        }

        /// <summary>
        /// The user has canceled the operation
        /// </summary>
        private IGmError CanceledByUserException()
        {
            // No Message is set and ShowMessage is false, so a user cancel produces no visible
            // error.
            GmSimpleError err = new() { ErrorType = GmErrorType.COMM, ErrorSubtype = GmErrorSubtype.CANCELED_BY_USER, ShowMessage = false };

            return err;
        }

        /// <summary>
        /// Le server n'a pas reconnu notre requête
        /// </summary>
        /// <param name="exception">Exception d'origine</param>
        /// <returns>GM Error</returns>
        private IGmError ServerReturnError(Exception exception)
        {
            GmSimpleError err = new();
            // Unlike the other builders, the message shown also carries the exception message and
            // the full stack trace after the translated label.
            err.Message = transService.GetLabel(Label.MSG_COMM_ERROR) + ", From ServerReturnError(), Contenu de l'exception : " + exception.Message + ", StackTrace de l'exception " + exception.StackTrace;

            err.StackTrace = exception.Message;
            err.ErrorType = GmErrorType.PARAM;
            err.ErrorSubtype = GmErrorSubtype.ERROR_DATAS;

            return err;
        }

        /// <summary>
        /// Deserialisation erreur
        /// </summary>
        /// <param name="exception">Exception d'origine</param>
        /// <returns>GM Error</returns>
        private IGmError ServerReturnBadJson(Exception exception)
        {
            GmSimpleError err = new() { Message = transService.GetLabel(Label.MSG_COMM_ERROR) + ", From ServerReturnBadJson(), Contenu de l'exception : " + exception.Message + ", StackTrace de l'exception " + exception.StackTrace };

            err.StackTrace = exception.Message;
            err.ErrorType = GmErrorType.COMM;
            err.ErrorSubtype = GmErrorSubtype.DATA_NOT_DESERIALIZED;

            return err;
        }

        /// <summary>
        /// Erreur de negociation SSL (négociation via certificat non valide, problème de date sur le téléphone)
        /// </summary>
        /// <param name="exception">Exception d'origine</param>
        /// <returns>GM Error</returns>
        private IGmError ServerReturnSslError(Exception exception)
        {
            GmSimpleError err = new() { Message = transService.GetLabel(Label.MSG_SSL_CERTIFICATE_ERROR) };

            err.StackTrace = exception.Message;
            err.ErrorType = GmErrorType.COMM;
            err.ErrorSubtype = GmErrorSubtype.SSL;

            return err;
        }

        /// <summary>
        /// Erreur inconnu
        /// </summary>
        /// <param name="exception">Exception d'origine</param>
        /// <returns>GM Error</returns>
        private IGmError ServerReturnUnknownError(Exception exception)
        {
            GmSimpleError err = new();
            err.Message = transService.GetLabel(Label.UNKNOWN_ERROR);

            // The type name is prefixed because this branch catches every unlisted exception type,
            // and the type is the only hint of its origin.
            err.StackTrace = exception.GetType().Name + " - " + exception.Message;
            err.ErrorType = GmErrorType.COMM;
            err.ErrorSubtype = GmErrorSubtype.UNKNOWN;

            return err;
        }

    }
}
