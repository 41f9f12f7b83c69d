namespace DMA.Common.Format
{
    /// <summary>
    /// Answer of the back office: its data, and its error (null on success).
    /// </summary>
    public class ResponseEnvelope<T> : RequestResult
    {
        /// <summary>
        /// Data returned.
        /// </summary>
        public T Result { get; set; }
    }
}
