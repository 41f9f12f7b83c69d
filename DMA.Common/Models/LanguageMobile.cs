namespace DMA.Common.Models
{
    /// <summary>
    /// Language offered by the back office; Id is the culture code.
    /// </summary>
    public class LanguageMobile : BaseMobile
    {
    }
}
