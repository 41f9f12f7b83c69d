/*
 * Wraps device actions: opening a browser URL, opening the phone dialer and vibrating.
 */
using System.Threading.Tasks;

namespace CyveRo.Mobile.Core.Interfaces
{
    public interface IXamarinEssentialsService
    {
        Task OpenBrowserAsync(string url);
        void OpenPhoneDialer(string phoneNumber);
        void Vibrate();
    }
}
