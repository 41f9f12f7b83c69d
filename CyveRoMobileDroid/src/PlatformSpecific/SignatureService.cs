/*
 * Starts SigningActivity from the top activity and returns a task for the signature. The request's
 * settings are kept in CurrentConfig so other code in the assembly can read them while the task is
 * pending.
 */
using CyveRo.Mobile.Core.Interfaces;
using CyveRo.Mobile.Droid.Activities;
using MvvmCross;
using MvvmCross.Platforms.Android;
using System.Threading.Tasks;

namespace CyveRo.Mobile.Droid.PlatformSpecific
{
    public class SignatureService : ISignatureService
    {
        internal SignatureConfig CurrentConfig { get; private set; }

        private TaskCompletionSource<SignatureResult> tcs;

        public Task<SignatureResult> GetSignature(SignatureConfig config)
        {
            CurrentConfig = config;
            tcs = new TaskCompletionSource<SignatureResult>();

            Mvx.IoCProvider.Resolve<IMvxAndroidCurrentTopActivity>()
                .Activity
                .StartActivity(typeof(SigningActivity));

            return tcs.Task;
        }

        internal void Cancel()
        {
            // Cancelling completes the task normally with a result built from false and two nulls,
            // not as a cancelled task. Both Cancel and Complete need GetSignature to have run
            // first.
            tcs.TrySetResult(new SignatureResult(false, null, null));
        }

        internal void Complete(SignatureResult result)
        {
            tcs.TrySetResult(result);
        }
    }
}
