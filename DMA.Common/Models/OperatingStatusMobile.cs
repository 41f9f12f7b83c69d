namespace DMA.Common.Models
{
    /// <summary>
    /// Operating status of an asset or component.
    /// </summary>
    public class OperatingStatusMobile : BaseMobile
    {
    }
}
