namespace DMA.Common.Models
{
    /// <summary>
    /// Label translated by the back office; Id is the label code.
    /// </summary>
    public class TranslatedLabelMobile : BaseMobile
    {
    }
}
