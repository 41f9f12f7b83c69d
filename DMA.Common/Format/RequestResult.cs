using DMA.Common.Errors;

namespace DMA.Common.Format
{
    /// <summary>
    /// Answer of the back office that carries no data: only its error, null on success.
    /// </summary>
    public class RequestResult
    {
        /// <summary>
        /// Error of the call, or null.
        /// </summary>
        public IGmError Error { get; set; }
    }
}
