namespace DMA.Common.Models
{
    /// <summary>
    /// Job of a work report.
    /// </summary>
    public class AppWorkReportJobTaskMobile<TTask> : AppWorkReportJobTasksMobileAbstract<TTask>
    {

    }
}
