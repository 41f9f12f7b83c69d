namespace DMA.Common.Enums
{
    /// <summary>
    /// Kind of control: a search control needs only the consultation right to be usable.
    /// </summary>
    public enum ControlType
    {
        GridRecord,
        Search
    }
}
