/*
 * Job-task sync with an extra files step that takes a toDel list of WOJobTaskFile.
 */
using CyveRo.Mobile.Core.Interfaces;
using CyveRo.Mobile.Core.Models;
using System.Collections.Generic;

namespace CyveRo.Mobile.Core.Sal
{
    public interface IWOJobTaskSyncService : ISyncService<WOJobTask>
    {
        bool FilesSync(WOJobTask sourceInstance, WOJobTask targetInstance, List<WOJobTaskFile> toDel);
    }
}
