/*
 * Connects QR code scanning to async code. GetQRCodeAsync opens ZXingScanActivity on the current
 * top activity and returns a pending task, which Cancel or Complete later finishes. The translated
 * texts for the scanner's top, bottom and flash labels come from the translation service.
 */
using Android.App;
using CyveRo.Mobile.Core.Interfaces;
using CyveRo.Mobile.Droid.Activities;
using Microsoft.Extensions.Logging;
using MvvmCross;
using MvvmCross.Platforms.Android;
using System.Threading.Tasks;
using ENumLabel = DMA.Common.Enums.Label;

namespace CyveRo.Mobile.Droid.PlatformSpecific
{
    public class FlashQRCodeService : IFlashQRCodeService
    {
        private readonly ILogger logger;
        private readonly ITranslationsService transService;
        /// <summary>
        /// Replaced on each GetQRCodeAsync call. Cancel and Complete need it to be set first, and
        /// they act only on the latest request.
        /// </summary>
        private TaskCompletionSource<string> tcs;

        public FlashQRCodeService(ITranslationsService transService, ILoggerProvider loggerProvider)
        {
            this.transService = transService;
            this.logger = loggerProvider.CreateLogger(GetType().Name);
        }

        public async Task Cancel()
        {
            await Task.Delay(300); // on attend la fermeture du Dialog
            // A cancelled scan yields an empty string rather than a cancelled task, so callers
            // must check for empty text.
            tcs.TrySetResult(string.Empty);
        }

        public async Task Complete(string result)
        {
            await Task.Delay(300); // on attend la fermeture du Dialog
            // TrySetResult ignores every call after the first, so a late Cancel cannot overwrite a
            // scanned value.
            tcs.TrySetResult(result);
        }

        public ILogger GetLogger()
        {
            return logger;
        }

        public Task<string> GetQRCodeAsync()
        {
            tcs = new TaskCompletionSource<string>();

            Activity activity = Mvx.IoCProvider.Resolve<IMvxAndroidCurrentTopActivity>().Activity;
            activity.StartActivity(typeof(ZXingScanActivity));

            return tcs.Task;
        }

        public string GetTranslationBottom()
        {
            return transService.GetLabel(ENumLabel.ViseurQrCode_Bottom);
        }

        public string GetTranslationFlash()
        {
            return transService.GetLabel(ENumLabel.ViseurQrCode_Flash);
        }

        public string GetTranslationTop()
        {
            return transService.GetLabel(ENumLabel.ViseurQrCode_Top);
        }
    }
}
