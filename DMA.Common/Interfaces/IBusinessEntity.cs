namespace DMA.Common.Interfaces
{
    /// <summary>
    /// Entity identified by a string id, stored locally and exchanged with the back office.
    /// </summary>
    public interface IBusinessEntity
    {
        /// <summary>
        /// Identifier of the entity.
        /// </summary>
        string Id { get; set; }
    }
}
