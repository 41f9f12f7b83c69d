using System;
using DMA.Common.Errors;

namespace CyveRo.Mobile.Core.Exceptions
{
    /// <summary>
    /// Error raised by the app's services. It carries the back-office or technical error that
    /// caused it, so that callers can tell authentication, configuration and network failures
    /// apart and decide whether to show it.
    /// </summary>
    public class GMException : Exception
    {
        /// <summary>
        /// Wraps an error described by the back office or by a service.
        /// </summary>
        public GMException(IGmError error)
            : base(error?.Message)
        {
            Error = error;
        }

        /// <summary>
        /// A technical failure described by a message only; Error stays null.
        /// </summary>
        public GMException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// The error behind the exception, or null when only a message was given.
        /// </summary>
        public IGmError Error { get; }

        /// <summary>
        /// The text to show the user: the error's own message when it has one, otherwise the
        /// exception message.
        /// </summary>
        public string GetDisplaybleMessage()
        {
            return string.IsNullOrEmpty(Error?.Message) ? Message : Error.Message;
        }
    }
}
