/*
 * Lists the detailed kinds an error can carry beside its GmErrorType; GmSimpleError.ToString
 * writes the member name after the kind, e.g. "Network/NetworkTimeout: text".
 */
namespace DMA.Common.Errors
{
    /// <summary>
    /// Detail of an error kind; the back office sends some of them (end-user licence, password, RGPD).
    /// </summary>
    public enum GmErrorSubtype
    {
        /// <summary>
        /// Being first, Default has value 0, so it is the ErrorSubtype of any GmSimpleError whose
        /// subtype was never set.
        /// </summary>
        Default,
        AccessDenied,
        CANCELED_BY_USER,
        CanceledByScheduler,
        CheckApkVersion,
        CommunicationConnectionError,
        CommunicationNetworkError,
        CommunicationTimeout,
        CompatibilityBOMobileApp,
        ConfigurationServerError,
        DATA_NOT_DESERIALIZED,
        DNSOrInternetProblem,
        ERROR_DATAS,
        EulaNotValidated,
        FatalErrorBackOfficeNotConfigurated,
        FatalErrorMobileNotConfigurated,
        FatalErrorRightsNotOk,
        FileNotSent,
        NetworkProblem,
        NetworkTimeout,
        NOT_READY,
        NotFount,
        O365_TooComplicated,
        PasswordMustChange,
        PasswordNotStrongEnough,
        PleasePutOkOnRgpdMessage,
        RequestTimeout,
        SSL,
        TimeOut,
        UNKNOWN,
        UserInput,
        WrongPassword
    }
}
