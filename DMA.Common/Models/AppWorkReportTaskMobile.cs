namespace DMA.Common.Models
{
    /// <summary>
    /// Task line of a work report.
    /// </summary>
    public class AppWorkReportTaskMobile : AppWorkReportTaskMobileAbstract
    {

    }
}
