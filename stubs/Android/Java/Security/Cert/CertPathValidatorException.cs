// Stand-in for Java.Security.Cert.CertPathValidatorException: a server certificate that could not be validated.
namespace Java.Security.Cert
{
    /// <summary>
    /// A certificate chain that failed validation.
    /// </summary>
    public class CertPathValidatorException : Java.Lang.Exception
    {
        /// <summary>
        /// Creates the error with its message.
        /// </summary>
        public CertPathValidatorException(string message)
            : base(message)
        {
        }
    }
}
