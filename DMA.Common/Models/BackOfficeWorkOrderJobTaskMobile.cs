namespace DMA.Common.Models
{
    /// <summary>
    /// Job of a work order from the back office.
    /// </summary>
    public class BackOfficeWorkOrderJobTaskMobile<TTask, TFile> : BackOfficeWorkOrderJobTasksMobileAbstract<TTask, TFile>
    {

    }
}
