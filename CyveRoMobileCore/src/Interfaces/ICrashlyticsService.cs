/*
 * Contract for Firebase Crashlytics setup, platform context and user identifier.
 */
namespace CyveRo.Mobile.Core.Interfaces
{
    public interface ICrashlyticsService
    {
        void SetContext(object context);

        void SetupFirebaseCrashlytics();

        void SetUserIdentifier(string identifier);
    }
}
