/*
 * Typed form of IFederationService that binds the federation info type and the logon result type.
 * Its Connect hides the base Connect with new and returns the typed result.
 */
using DMA.Common.Federation;
using System.Threading.Tasks;

namespace CyveRo.Mobile.Core.Sal.Federation
{
    public interface IFederationService<TFedInfo, TFedLogonResult> :
        IFederationService
        where TFedInfo : FederationInfo, new()
        where TFedLogonResult : FederationLogonResult
    {
        new Task<TFedLogonResult> Connect(TFedInfo federationInfo);
        bool IsValidInfo(TFedInfo federationInfo);
        Task SaveInfo(TFedInfo federationInfo);
    }
}
