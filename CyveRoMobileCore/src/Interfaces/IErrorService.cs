using DMA.Common.Errors;
using System;
using System.Threading;

namespace CyveRo.Mobile.Core.Interfaces
{
    /// <summary>
    /// Interface service d'erreur
    /// </summary>
    public interface IErrorService
    {
        /// <summary>
        /// Obtention de l'erreur correspondant à une exception serveur
        /// </summary>
        /// <param name="exception"></param>
        /// <param name="url"></param>
        /// <param name="cancellationToken">the caller's token: a cancel through it is the user's</param>
        /// <returns></returns>
        IGmError GetErrorFromServerException(Exception exception, Uri url, CancellationToken cancellationToken = default);
    }
}
