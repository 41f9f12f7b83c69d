namespace DMA.Common.Models
{
    /// <summary>
    /// State of an inventory.
    /// </summary>
    public class InventoryStateMobile : BaseMobile
    {
    }
}
