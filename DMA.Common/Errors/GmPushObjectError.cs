namespace DMA.Common.Errors
{
    /// <summary>
    /// Error with which the back office refuses one item that the app sent (a work order, a work
    /// request, a report, a reading).
    /// </summary>
    public class GmPushObjectError : GmSimpleError
    {
    }
}
