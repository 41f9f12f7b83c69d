namespace DMA.Common.Errors
{
    /// <summary>
    /// Error made by the app or sent by the back office (the Error of every response).
    /// </summary>
    public interface IGmError
    {
        /// <summary>
        /// Text of the error, shown to the user when ShowMessage is set.
        /// </summary>
        string Message { get; }

        /// <summary>
        /// Technical detail of the error, kept for the logs.
        /// </summary>
        string StackTrace { get; }

        /// <summary>
        /// Kind of the error.
        /// </summary>
        GmErrorType ErrorType { get; }

        /// <summary>
        /// Detail of the kind.
        /// </summary>
        GmErrorSubtype ErrorSubtype { get; }

        /// <summary>
        /// True when the user must see the message.
        /// </summary>
        bool ShowMessage { get; }
    }
}
