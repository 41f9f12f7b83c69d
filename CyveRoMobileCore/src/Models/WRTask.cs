/*
 * Task entity that adds only IBusinessEntity to the shared work-report task model.
 */
using DMA.Common.Interfaces;
using DMA.Common.Models;

namespace CyveRo.Mobile.Core.Models
{
    public class WRTask : AppWorkReportTaskMobile, IBusinessEntity
    {
    }
}
