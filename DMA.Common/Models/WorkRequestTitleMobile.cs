namespace DMA.Common.Models
{
    /// <summary>
    /// Predefined title of a work request.
    /// </summary>
    public class WorkRequestTitleMobile : BaseMobile
    {
    }
}
