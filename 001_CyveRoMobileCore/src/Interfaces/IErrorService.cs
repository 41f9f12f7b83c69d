using DMA.Common.Errors;
using System;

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
        /// <returns></returns>
        IGmError GetErrorFromServerException(Exception exception, Uri url);
    }
}
