/*
 * Passes the URI this activity was opened with, as a string, to every handler of the static
 * Callbacks event. It then closes itself half a second after coming to the front.
 */
using System;
using Android.App;
using IntentAction = Android.Content.Intent;
using Android.Content.PM;
using Android.OS;
using System.Threading.Tasks;

namespace CyveRo.Mobile.Droid.Activities
{
    public abstract class OidcBaseCallbackActivity : Activity
    {
        public static event Action<string> Callbacks;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            Callbacks?.Invoke(Intent.DataString);
        }

        protected override void OnResume()
        {
            base.OnResume();


            // The continuation may run off the UI thread, so Finish is posted back with
            // RunOnUiThread.
            Task.Delay(TimeSpan.FromSeconds(0.5))
                .ContinueWith(t => RunOnUiThread(Finish));
        }
    }
}
