/*
 * Scans a barcode with ZXing and hands the text back to the Android FlashQRCodeService. OnCreate
 * builds the scanner and a custom overlay with translated texts and a flash toggle. The first
 * OnResume starts a background task that asks for camera permission on the main thread and then
 * awaits the scan. HandleScanResult keeps any non-empty text and calls Finish, which completes the
 * service with that text or cancels the request.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Widget;
using Android.Content;
using Android.Views;
using CyveRo.Mobile.Core.Interfaces;
using System;
using CyveRo.Mobile.Droid.PlatformSpecific;
using ZXing.Mobile;
using Android.Graphics;
using Microsoft.Extensions.Logging;
using MvvmCross;
using MvvmCross.Base;
using Xamarin.Essentials;
using System.Threading.Tasks;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Binding;
using MvvmCross.Views;

namespace CyveRo.Mobile.Droid.Activities
{
    [Activity(Label = "",
             ScreenOrientation = ScreenOrientation.Portrait,
             ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class ZXingScanActivity : BaseActivity
    {
        private IFlashQRCodeService flashQRCodeService;
        /// <summary>
        /// Holds the scanned text, or null; Finish uses null to choose Cancel over Complete.
        /// </summary>
        private string result;
        private MobileBarcodeScanner scanner;
        /// <summary>
        /// Used only as a flag: non-null means the scan task has already been started.
        /// </summary>
        private TaskCompletionSource<string> tcs;
        private TextView textViewBottom;
        private TextView textViewTop;

        /// <summary>
        /// Closes the activity, then reports to the service: a null result cancels the request, and
        /// anything else completes it with the text.
        /// </summary>
        public override void Finish()
        {
            base.Finish();
            // controllo se valore di ritorno nullo
            if (result == null)
            {
                flashQRCodeService.Cancel();
            }
            else
            {
                flashQRCodeService.Complete(result);
            }
        }
        /// <summary>
        /// Forwards permission answers to Xamarin.Essentials so that the awaited
        /// Permissions.RequestAsync call in OnResume can finish.
        /// </summary>
        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
        {
            Xamarin.Essentials.Platform.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }
        protected override void OnCreate(Bundle bundle)
        {
            // Failures while building the scanner or the overlay are logged at trace level, and
            // the activity stays open.
            try
            {
                base.OnCreate(bundle);

                // ottengo servizio specifico x Android
                flashQRCodeService = Mvx.IoCProvider.Resolve<IFlashQRCodeService>() as FlashQRCodeService;

                // set layout
                SetContentView(Resource.Layout.activity_zxing_scan);

                // create scanner and build overlay
                scanner = new MobileBarcodeScanner();
                scanner.AutoFocus();
                // The overlay inflated below replaces the scanner's default view.
                scanner.UseCustomOverlay = true;

                var customOverlay = (RelativeLayout)LayoutInflater.FromContext(this).Inflate(Resource.Layout.overlay_zxing_scan, null);

                textViewTop = customOverlay.FindViewById<TextView>(Resource.Id.TextViewZXingScanTop);
                textViewTop.Text = flashQRCodeService.GetTranslationTop();
                textViewBottom = customOverlay.FindViewById<TextView>(Resource.Id.TextViewZXingScanBottom);
                textViewBottom.Text = flashQRCodeService.GetTranslationBottom();

                var flashButton = customOverlay.FindViewById<Button>(Resource.Id.ButtonZXingScanFlash);
                flashButton.Text = flashQRCodeService.GetTranslationFlash();
                try
                {
                    // Each press of the overlay's flash button toggles the torch.
                    flashButton.Click += (sender, e) => { scanner.ToggleTorch(); };
                }
                catch (Exception exception)
                {
                    flashQRCodeService.GetLogger().LogTrace(exception, exception.Message);
                }

                scanner.CustomOverlay = customOverlay;
            }
            catch (Exception exception)
            {
                flashQRCodeService.GetLogger().LogTrace(exception, exception.Message);
            }
        }

        protected override void OnDestroy()
        {
            scanner = null;
            base.OnDestroy();
        }

        protected override void OnResume()
        {
            // OnResume runs again whenever the activity returns to the front, for example after
            // the permission dialog; the tcs check keeps that from starting a second scan.
            base.OnResume();

            // if (TCS is ! null) stiamo ritornando da scan completato...
            if (tcs == null)
            {
                // altrimenti creiamo task completion...
                tcs = new TaskCompletionSource<string>();

                // avviamo consumazione barcode su backgound thread
                Task.Run(async () =>
                {
                    // in BackGround
                    // invochiamo azioni in UI Thread
                    try
                    {
                        // The permission check and request run on the main thread. Awaiting them
                        // makes the scan start only after the user has answered.
                        await Mvx.IoCProvider.Resolve<IMvxMainThreadAsyncDispatcher>().ExecuteOnMainThreadAsync(async () =>
                        {
                            if (await Permissions.CheckStatusAsync<Permissions.Camera>() != PermissionStatus.Granted)
                                await Permissions.RequestAsync<Permissions.Camera>();
                        });
                    }
                    catch (Exception exception)
                    {
                        // A permission failure is only logged; the scan is still attempted.
                        flashQRCodeService.GetLogger().LogTrace(exception, exception.Message);
                    }

                    var opt = MobileBarcodeScanningOptions.Default;
                    opt.AutoRotate = true;
                    opt.UseNativeScanning = true;


                    // effettuiamo scansione...
                    ZXing.Result result = null;
                    try
                    {
                        // Awaits the scanner's result; a scan error is logged and handled as no
                        // result.
                        result = await scanner.Scan(opt);
                    }
                    catch (Exception exception)
                    {
                        flashQRCodeService.GetLogger().LogTrace(exception, exception.Message);
                        HandleScanResult(null);
                    }
                    HandleScanResult(result);
                });
            }
        }

        /// <summary>
        /// Keeps the text only when a result exists and its text is non-empty, so a result with ""
        /// counts as no result and leads to Cancel. It then closes the screen.
        /// </summary>
        private void HandleScanResult(ZXing.Result result)
        {
            if (!(result is null) && !String.IsNullOrEmpty(result.Text))
            {
                this.result = result.Text;
            }
            else
            {
                this.result = null;
            }
            Finish();
        }
    }
}
