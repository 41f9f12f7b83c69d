/*
 * Download progress of a file, in order: pending, in progress, done.
 */
namespace CyveRo.Mobile.Core.ViewModels.Common
{
    public enum DownloadedFileState
    {
        ToDownload,
        Downloading,
        Downloaded
    }
}
