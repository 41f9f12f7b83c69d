/*
 * Downloads back-office files to the local file system and saves them in the database, so that the
 * same file id is not downloaded twice at the same time. DownloadFileAsync adds an id to a
 * lock-guarded list before downloading and removes it afterwards. FileIsDownloading reads that
 * same list. Each downloaded file is given a new GUID-based name inside the back-office file
 * folder. The entity is then marked as downloaded and saved.
 */
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using CyveRo.Mobile.Core.Interfaces;
using CyveRo.Mobile.Core.Exceptions;
using System;
using DMA.Common.Enums;
using DMA.Common.Errors;
using DMA.Common.Models;

namespace CyveRo.Mobile.Core.Sal;

public class DownloadFileService : IDownloadFileService
{
    private readonly IAppGMPath appGmPath;
    private readonly IBackOfficeComFactory boComFact;
    private readonly IDBService db;
    private readonly ILogsService logsService;
    private readonly ILoadAndSaveFile saveAndLoadFile;
    private readonly ITranslationsService transService;

    /// <summary>
    /// Ids of files currently being downloaded. The list is only read or changed while holding
    /// lockDownloadList.
    /// </summary>
    private List<string> downloadingList = new List<string>();
    private object lockDownloadList = new object();

    #region Costruttori

    public DownloadFileService(
        IDBService dbServ,
        ILoadAndSaveFile loadServ
        ,IBackOfficeComFactory boComFact
        ,ILogsService logsService,IAppGMPath appGMPath, ITranslationsService transService)
    {
        db = dbServ;
        saveAndLoadFile = loadServ;
        this.boComFact = boComFact;
        this.logsService = logsService;
        appGmPath = appGMPath;
        this.transService = transService;
    }

    #endregion

    #region Metodi
    public async Task DownloadFileAsync<TFile>(TFile genFile)
        where TFile : DownloadedFileMobileAbstract, new()
    {
        // When the file is null, has a blank download URL, or no back-office folder path is set,
        // the call returns quietly and does nothing.
        if (genFile != null && !string.IsNullOrWhiteSpace(genFile.DownloadUrl)
            && !string.IsNullOrWhiteSpace(appGmPath.BackOfficeFilePath))
        {
            bool doDownload = false;
            lock(lockDownloadList)
            { 
                // The check and the add happen under a single lock, so two concurrent calls for
                // the same id cannot both start a download. A file already marked as downloaded is
                // skipped.
                if(!genFile.IsDownloaded && !downloadingList.Contains(genFile.Id))
                {
                    doDownload = true;
                    downloadingList.Add(genFile.Id);
                }
            }
            if (doDownload)
            {
                #region Download and save

                IGmError err = null;
                try
                {
                    var byteArray = await this.boComFact.GetBOComService().DownloadFileAsync(genFile);
                    // A null byte array leaves the file unmarked, so a later call will try it
                    // again.
                    if (byteArray != null)
                    {
                        // The random name keeps only the extension of genFile.Name. For example, a
                        // file named "manual.pdf" is stored as a GUID followed by ".pdf".
                        var nameFile = Guid.NewGuid() + Path.GetExtension(genFile.Name);
                        var filePath = Path.Combine(appGmPath.BackOfficeFilePath, nameFile);
                        //Salva in local file system
                        await saveAndLoadFile.SaveFileAsync(filePath, byteArray);
                        // FileName and IsDownloaded are set only after the bytes have been
                        // written, so the saved record refers to a file that exists.
                        genFile.FileName = nameFile;
                        genFile.IsDownloaded = true;
                        //Salva nel db
                        await db.SaveItemAsync<TFile>(genFile);
                    }
                }
                catch (FormatException e)
                {
                    // Only a FormatException becomes a logged warning. Any other exception goes
                    // straight to the caller, after the finally block runs.
                    err = new GmSimpleError()
                    {
                        ErrorType = GmErrorType.Warning, Message = transService.GetLabel(Label.FileFormatDownloadFromUrlFail), StackTrace = e.Message
                    };
                }
                finally {
                    // The id is released on success and on failure alike, so the file can be
                    // requested again later.
                    lock(lockDownloadList)
                        downloadingList.Remove(genFile.Id);
                    }
                // The error is logged and thrown only after the id has been released.
                if(err != null)
                {
                    await logsService.AddLogAsync(err);
                    throw new GMException(err);
                }
                #endregion Download and save
            }
        }
    }

    /// <summary>
    /// Downloads the files one after the other, as DownloadFileAsync does for one.
    /// </summary>
    public async Task DownloadFilesAsync<TFile>(IList<TFile> genFiles)
        where TFile : DownloadedFileMobileAbstract, new()
    {
        // An exception from one file ends the loop, so the files after it are not attempted.
        foreach (var genFile in genFiles)
            await DownloadFileAsync(genFile);
    }

    /// <summary>
    /// The result is read under the lock, but it may already be out of date when the caller uses
    /// it.
    /// </summary>
    public bool FileIsDownloading(string fileId)
    {
        bool result = false;
        lock (lockDownloadList)
            result = downloadingList.Contains(fileId);
        return result;
    }
    #endregion
}
