namespace DMA.Common.Models
{
    /// <summary>
    /// Labour category.
    /// </summary>
    public class CategoryMobile : BaseMobile
    {
    }
}
