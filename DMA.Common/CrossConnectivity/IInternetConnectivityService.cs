namespace DMA.Common.CrossConnectivity
{
    /// <summary>
    /// Service that tells whether the device reaches the internet. The app imports the name only;
    /// it checks the back office itself.
    /// </summary>
    public interface IInternetConnectivityService
    {
    }
}
