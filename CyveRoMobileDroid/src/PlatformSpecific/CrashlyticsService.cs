/*
 * Wires Firebase Crashlytics into the Android app. SetContext must run before
 * SetupFirebaseCrashlytics, because initialization uses the stored context. SetUserIdentifier then
 * tags later crash reports with a user id.
 */
using Android.Content;
using CyveRo.Mobile.Core.Interfaces;
using Firebase;
using Firebase.Crashlytics;
using System;

namespace CyveRo.Mobile.Droid.PlatformSpecific
{
    public class CrashlyticsService : ICrashlyticsService
    {
        Android.Content.Context context;

        public void SetContext(System.Object context)
        {
            // A non-Context argument leaves the field null rather than throwing.
            this.context = context as Android.Content.Context;
        }

        public void SetupFirebaseCrashlytics()
        {
            FirebaseApp.InitializeApp(this.context);
            FirebaseCrashlytics.Instance.SetCrashlyticsCollectionEnabled(true);
        }

        public void SetUserIdentifier(string userId)
        {
            FirebaseCrashlytics.Instance.SetUserId(userId);
        }
    }
}
