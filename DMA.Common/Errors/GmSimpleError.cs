namespace DMA.Common.Errors
{
    /// <summary>
    /// Error described by its fields; the form in which the JSON carries an error.
    /// </summary>
    public class GmSimpleError : IGmError
    {
        /// <summary>
        /// Text of the error.
        /// </summary>
        public string Message { get; set; }

        /// <summary>
        /// Technical detail of the error.
        /// </summary>
        public string StackTrace { get; set; }

        /// <summary>
        /// Kind of the error.
        /// </summary>
        public GmErrorType ErrorType { get; set; }

        /// <summary>
        /// Detail of the kind.
        /// </summary>
        public GmErrorSubtype ErrorSubtype { get; set; }

        /// <summary>
        /// True when the user must see the message; an error is shown unless told otherwise.
        /// </summary>
        public bool ShowMessage { get; set; } = true;

        public override string ToString()
        {
            return $"{ErrorType}/{ErrorSubtype}: {Message}";
        }
    }
}
