namespace DMA.Common.Models
{
    /// <summary>
    /// Task line of a work order from the back office.
    /// </summary>
    public class BackOfficeWorkOrderTaskMobile : BackOfficeWorkOrderTaskMobileAbstract
    {

    }
}
