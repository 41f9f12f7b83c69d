/*
 * Matches downloaded files on Name and DownloadUrl, with null on either side giving false. The
 * stored instances let subclasses add field checks after calling base.IsEqual.
 */
using System.Runtime.CompilerServices;
using CyveRo.Mobile.Core.Helpers;
using DMA.Common.Models;

namespace CyveRo.Mobile.Core.Sal
{
    public class FileComparisonService<TFile> : BackOfficeComparisonService<TFile>
    where TFile : DownloadedFileMobileAbstract
    {
        public override bool IsEqual(TFile currentInstance, TFile backOfficeInstance)
        {
            CurrentInstance = currentInstance;
            BackOfficeInstance = backOfficeInstance;
            return BackOfficeInstance != null && CurrentInstance != null &&
                   CurrentInstance.Name.StringAreBackOfficeEqual(BackOfficeInstance.Name)
                   && CurrentInstance.DownloadUrl.StringAreBackOfficeEqual(BackOfficeInstance.DownloadUrl);
        }
    }
}
