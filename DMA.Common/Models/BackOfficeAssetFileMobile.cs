namespace DMA.Common.Models
{
    /// <summary>
    /// Document attached to an asset in the back office.
    /// </summary>
    public class BackOfficeAssetFileMobile : DownloadedFileMobileAbstract
    {
        /// <summary>
        /// Identifier of the asset.
        /// </summary>
        public string AssetId { get; set; }
    }
}
