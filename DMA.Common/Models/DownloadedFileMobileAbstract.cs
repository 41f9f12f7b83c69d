namespace DMA.Common.Models
{
    /// <summary>
    /// File of the back office that the device downloads on demand; its local copy is named by
    /// <see cref="FileMobileAbstract.FileName"/>.
    /// </summary>
    public abstract class DownloadedFileMobileAbstract : FileMobileAbstract
    {
        /// <summary>
        /// Original name of the file.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Address the file is downloaded from.
        /// </summary>
        public string DownloadUrl { get; set; }

        /// <summary>
        /// True once the file is stored on the device.
        /// </summary>
        public bool IsDownloaded { get; set; }
    }
}
