namespace DMA.Common.Errors
{
    /// <summary>
    /// Kind of an error, made by the app or sent by the back office.
    /// </summary>
    public enum GmErrorType
    {
        Error,
        Warning,
        Fatal,
        Technical,
        Business,
        Logical,
        Internal,
        File,
        Auth,
        Authentication,
        AuthenticationDenied,
        Federation,
        COMM,
        Communication,
        Network,
        NetworkError,
        NetworkFailure,
        PARAM,
        ServerError
    }
}
