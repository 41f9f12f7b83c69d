namespace DMA.Common.Interfaces
{
    /// <summary>
    /// Entity that the back office delivers page by page, with the ids of deleted items, and that
    /// can be synchronised by differences since the last sync.
    /// </summary>
    public interface IDeltaSyncItem : IBusinessEntity
    {
    }
}
