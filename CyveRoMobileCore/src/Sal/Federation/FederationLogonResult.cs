/*
 * Carries the outcome of a federation sign-in: tokens and logon name when IsValid is true,
 * otherwise an error message and possibly the exception.
 */
using DMA.Common.Format;
using System;

namespace CyveRo.Mobile.Core.Sal.Federation
{
    public class FederationLogonResult
    {
        public string AccessToken { get; set; }

        public Exception ErrorException { get; set; }
        public string ErrorMessage { get; set; }
        public string IdToken { get; set; }

        public bool IsValid { get; set; }
        public string LogOn { get; set; }
    }
}
