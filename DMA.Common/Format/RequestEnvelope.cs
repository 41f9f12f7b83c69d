namespace DMA.Common.Format
{
    /// <summary>
    /// Request that carries one item (or a list of items) to the back office.
    /// </summary>
    public class RequestEnvelope<T> : RequestMessage
    {
        /// <summary>
        /// Item sent.
        /// </summary>
        public T Item { get; set; }

        /// <summary>
        /// Screen action from which the item is sent, or null.
        /// </summary>
        public AppContext Context { get; set; }
    }
}
