/*
 * Adds FileType to the name and URL file comparison. The base stores both instances before its
 * check and returns false on null, so reading them after && is reached only with both set.
 */
using System.Runtime.CompilerServices;
using DMA.Common.Constants;
using DMA.Common.Extensions;
using DMA.Common.Models;
using CyveRo.Mobile.Core.Constants;
using CyveRo.Mobile.Core.Helpers;
using CyveRo.Mobile.Core.Models;

namespace CyveRo.Mobile.Core.Sal
{
    public class WORelatedFileComparisonService : FileComparisonService<WORelatedFile>
    {
        public override bool IsEqual(WORelatedFile currentInstance, WORelatedFile backOfficeInstance)
        {
            return base.IsEqual(currentInstance, backOfficeInstance) && CurrentInstance.FileType == BackOfficeInstance.FileType;
        }
    }
}
