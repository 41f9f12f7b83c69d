/*
 * All behaviour is inherited from the job-task base, applied to work-request job tasks.
 */
using CyveRo.Mobile.Core.Models;

namespace CyveRo.Mobile.Core.Sal
{
    public class WRJobTaskSyncService : JobTaskSyncService<WRJobTask>
    {
    }
}
