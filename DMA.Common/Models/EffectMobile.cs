namespace DMA.Common.Models
{
    /// <summary>
    /// Failure effect.
    /// </summary>
    public class EffectMobile : BaseMobile
    {
    }
}
