/*
 * Picks a federation service by its type string, exposes the current one and validates federation
 * info.
 */
using DMA.Common.Federation;

namespace CyveRo.Mobile.Core.Sal.Federation
{
    public interface IFederationServiceFactory
    {
        IFederationService Current { get; }

        IFederationService GetFederationService(string federationType);
        bool IsValidInfo(FederationInfo federationInfo);
    }
}
