namespace DMA.Common.Models
{
    /// <summary>
    /// Remedy applied to a failure.
    /// </summary>
    public class RemedyMobile : BaseMobile
    {
    }
}
