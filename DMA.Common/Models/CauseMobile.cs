namespace DMA.Common.Models
{
    /// <summary>
    /// Failure cause.
    /// </summary>
    public class CauseMobile : BaseMobile
    {
    }
}
