namespace DMA.Common.Enums
{
    /// <summary>
    /// Colour of the side mark of a work order or work request cell.
    /// </summary>
    public enum WorkPriorityColor
    {
        Grey,
        Orange,
        Red,
        Yellow
    }
}
