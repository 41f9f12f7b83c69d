/*
 * Contract for a QR code flash: GetQRCodeAsync yields a string, Cancel or Complete(result) end it,
 * plus a logger and three texts.
 */
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;

namespace CyveRo.Mobile.Core.Interfaces
{
    public interface IFlashQRCodeService
    {
        Task Cancel();
        Task Complete(string result);
        ILogger GetLogger();
        Task<string> GetQRCodeAsync();

        string GetTranslationBottom();
        string GetTranslationFlash();
        string GetTranslationTop();
    }
}
