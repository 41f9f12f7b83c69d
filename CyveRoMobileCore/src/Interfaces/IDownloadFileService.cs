using System.Collections.Generic;
using System.Threading.Tasks;
using DMA.Common.Models;

namespace CyveRo.Mobile.Core.Interfaces
{
    /// <summary>
    /// Downloads the files attached to entities. FileIsDownloading lets callers avoid starting a
    /// second download of the same file.
    /// </summary>
    public interface IDownloadFileService
    {
        /// <summary>
        /// Téléchargemèant du fichier attaché
        /// </summary>
        /// <typeparam name="TFile"></typeparam>
        /// <param name="genFile"></param>
        /// <returns></returns>
        Task DownloadFileAsync<TFile>(TFile genFile) where TFile : DownloadedFileMobileAbstract, new();

        /// <summary>
        /// Téléchargemèant d'une liste de fichiers attachés
        /// </summary>
        /// <typeparam name="TFile"></typeparam>
        /// <param name="genFiles"></param>
        /// <returns></returns>
        Task DownloadFilesAsync<TFile>(IList<TFile> genFiles) where TFile : DownloadedFileMobileAbstract, new();

        /// <summary>
        /// Indique si un fichier est en train d'être téléchargé
        /// </summary>
        /// <param name="fileId"></param>
        /// <returns></returns>
        bool FileIsDownloading(string fileId);
    }
}
