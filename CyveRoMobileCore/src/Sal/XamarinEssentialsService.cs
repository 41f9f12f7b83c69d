/*
 * Wraps the Xamarin.Essentials browser, phone dialer and vibration calls and logs their failures
 * through the MvvmCross logger. OpenBrowserAsync and OpenPhoneDialer log any exception and return
 * normally. Vibrate handles only FeatureNotSupportedException and lets every other exception reach
 * the caller.
 */
using CyveRo.Mobile.Core.Interfaces;
using MvvmCross.Logging;
using System;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace CyveRo.Mobile.Core.Sal
{
    public class XamarinEssentialsService : IXamarinEssentialsService
    {
        private readonly IMvxLog mvxLog;

        public XamarinEssentialsService(IMvxLogProvider mvxLogProvider)
        {
            // The logger is named after the runtime type, so a subclass logs under its own name.
            this.mvxLog = mvxLogProvider.GetLogFor(GetType().Name);
        }


        public async Task OpenBrowserAsync(string url)
        {
            try
            {
                // External mode opens the url in the system browser; a failure is only logged, so
                // the caller gets no signal that nothing opened.
                await Browser.OpenAsync(url, BrowserLaunchMode.External);
            }
            catch (Exception ex)
            {
                mvxLog.ErrorException("During OpenBrowserAsync", ex);
            }
        }

        public void OpenPhoneDialer(string phoneNumber)
        {
            try
            {
                // All three handlers log the same message text, so entries differ only by the
                // exception attached.
                PhoneDialer.Open(phoneNumber);
            }
            catch (ArgumentNullException anEx)
            {
                // Number was null or white space
                mvxLog.ErrorException("During OpenPhoneDialer", anEx);
            }
            catch (FeatureNotSupportedException ex)
            {
                // Phone Dialer is not supported on this device.
                mvxLog.ErrorException("During OpenPhoneDialer", ex);
            }
            catch (Exception ex)
            {
                // Other error has occurred.
                mvxLog.ErrorException("During OpenPhoneDialer", ex);
            }
        }

        public void Vibrate()
        {
            // Only an unsupported device is caught, and just its message is logged, without the
            // stack.
            try
            {
                // Use default vibration length
                Vibration.Vibrate();
            }
            catch (FeatureNotSupportedException fnsEx)
            {
                // Feature not supported on device
                mvxLog.Error(fnsEx.Message);
            }
        }
    }
}
