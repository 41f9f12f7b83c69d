// Stand-in for ZXing.Mobile.MobileBarcodeScanner: the camera scanner. The stand-in device's camera "sees" the codes
// a tester presents (Present): a scan waits for the next one; null means the user cancelled.
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.Views;

namespace ZXing.Mobile
{
    /// <summary>
    /// Scans barcodes with the camera.
    /// </summary>
    public class MobileBarcodeScanner
    {
        private static readonly object sync = new object();
        private static readonly Queue<string> presented = new Queue<string>();
        private static TaskCompletionSource<Result> waiting;

        /// <summary>
        /// True while a scan waits for a code.
        /// </summary>
        public static bool IsScanning
        {
            get
            {
                lock (sync)
                {
                    return waiting != null;
                }
            }
        }

        /// <summary>
        /// Whether the app draws its own overlay.
        /// </summary>
        public bool UseCustomOverlay { get; set; }

        /// <summary>
        /// The app's overlay, or null.
        /// </summary>
        public View CustomOverlay { get; set; }

        /// <summary>
        /// True while the torch is on.
        /// </summary>
        public bool IsTorchOn { get; private set; }

        /// <summary>
        /// Shows a code to the camera (null: the user cancels): it answers the waiting scan, or the next one.
        /// </summary>
        public static void Present(string text)
        {
            TaskCompletionSource<Result> scan;
            lock (sync)
            {
                scan = waiting;
                waiting = null;
                if (scan == null)
                {
                    presented.Enqueue(text);
                    return;
                }
            }
            scan.TrySetResult(text == null ? null : new Result(text));
        }

        /// <summary>
        /// Focuses the camera.
        /// </summary>
        public void AutoFocus()
        {
        }

        /// <summary>
        /// Turns the torch on or off.
        /// </summary>
        public void ToggleTorch()
        {
            IsTorchOn = !IsTorchOn;
        }

        /// <summary>
        /// Scans until a code is seen; null when the user cancels.
        /// </summary>
        public Task<Result> Scan(MobileBarcodeScanningOptions options)
        {
            lock (sync)
            {
                if (presented.Count > 0)
                {
                    string text = presented.Dequeue();
                    return Task.FromResult(text == null ? null : new Result(text));
                }
                waiting = new TaskCompletionSource<Result>(TaskCreationOptions.RunContinuationsAsynchronously);
                return waiting.Task;
            }
        }
    }
}
