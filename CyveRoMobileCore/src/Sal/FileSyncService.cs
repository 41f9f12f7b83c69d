using DMA.Common.Models;

namespace CyveRo.Mobile.Core.Sal
{
    /// <summary>
    /// Copies a downloadable file's back-office fields, the ones FileComparisonService compares.
    /// What the device keeps about its own copy (FileName, IsDownloaded) stays as it is.
    /// </summary>
    public class FileSyncService<TFile> : SyncService<TFile>
        where TFile : DownloadedFileMobileAbstract
    {
        /// <summary>
        /// A null source returns false and leaves the target as it was.
        /// </summary>
        public override bool SyncBaseProperties(TFile sourceInstance, TFile targetInstance)
        {
            SourceInstance = sourceInstance;
            TargetInstance = targetInstance;

            if (SourceInstance != null)
            {
                TargetInstance.Id = SourceInstance.Id;
                TargetInstance.Name = SourceInstance.Name;
                TargetInstance.DownloadUrl = SourceInstance.DownloadUrl;

                return true;
            }

            return false;
        }
    }
}
