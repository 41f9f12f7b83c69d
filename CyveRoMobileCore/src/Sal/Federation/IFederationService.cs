/*
 * Declares a federated login provider identified by FederationType. It connects with
 * FederationInfo, disconnects, reads and saves the info, and checks validity and connection. It
 * also completes an auth request message with an id token and an access token.
 */
using DMA.Common.Federation;
using DMA.Common.Format;
using System.Threading.Tasks;

namespace CyveRo.Mobile.Core.Sal.Federation
{
    public interface IFederationService
    {
        void CompleteAuthMessage(WebApiAuthFederationRequestMessage authRequestMesage, string idToken, string accessToken);
        string FederationType { get; }

        Task<FederationLogonResult> Connect(FederationInfo federationInfo);
        Task Disconnect();
        Task<FederationInfo> GetInfo();
        bool IsConnectedToFederation();
        bool IsValidInfo(FederationInfo federationInfo);
        Task SaveInfo(FederationInfo federationInfo);
    }
}
