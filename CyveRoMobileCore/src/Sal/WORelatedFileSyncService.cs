using CyveRo.Mobile.Core.Models;

namespace CyveRo.Mobile.Core.Sal
{
    public class WORelatedFileSyncService : FileSyncService<WORelatedFile>
    {
        /// <summary>
        /// Copies the file type too, which WORelatedFileComparisonService compares besides the
        /// file fields.
        /// </summary>
        public override bool SyncBaseProperties(WORelatedFile sourceInstance, WORelatedFile targetInstance)
        {
            if (!base.SyncBaseProperties(sourceInstance, targetInstance))
                return false;

            TargetInstance.FileType = SourceInstance.FileType;
            return true;
        }
    }
}
