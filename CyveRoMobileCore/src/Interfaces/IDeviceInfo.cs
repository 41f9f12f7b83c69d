using System;

namespace CyveRo.Mobile.Core.Interfaces
{
    /// <summary>
    /// Device Info Interface
    /// </summary>
    public interface IDeviceInfo
    {
        /// <summary>
        /// Get the App name.
        /// </summary>
        string AppName { get; }

        /// <summary>
        /// Get the App version.
        /// </summary>
        string AppVersion { get; }

        /// <summary>
        /// Get the device name.
        /// </summary>
        string DeviceName { get; }

        /// <summary>
        /// Get the OS Version.
        /// </summary>
        string OSVersion { get; }

        /// <summary>
        /// Get the device unique identifier.
        /// </summary>
        string PhoneId { get; }

        /// <summary>
        /// Get the device model.
        /// </summary>
        string PhoneModel { get; }

        /// <summary>
        /// Get the platform iOS/Android.
        /// </summary>
        string Platform { get; }

        /// <summary>
        /// Generate the app id (unique and constant) from the phone id.
        /// </summary>
        /// <param name="usingPhoneId">If true, inject the phone id in the generated appId.</param>
        /// <param name="prefix">Prefix to add to the appId.</param>
        /// <param name="suffix">Suffix to add to the appId.</param>
        /// <returns>The app id containing only characters valid for the filesystem.</returns>
        string GenerateAppId(bool usingPhoneId, string prefix, string suffix);

        /// <summary>
        /// Get the Maximum photo dimensions for the device.
        /// </summary>
        /// <returns></returns>
        int GetPhotoMaxDimensions();

        /// <summary>
        /// Whether the phone has the access to Phone supported.
        /// </summary>
        /// <returns>If true, the device has the phone supported.</returns>
        bool HasPhoneSupported();

        /// <summary>
        /// Is the device a Zebra device.
        /// </summary>
        /// <returns>True if the device is a Zebra device.</returns>
        bool IsZebraDevice();
        
        /// <summary>
        /// Request if the app has permission to get pictures from the photo library.
        /// </summary>
        /// <returns>True if the user allow you to access their photos.</returns>
        bool RequestPhotosPermissions();
    }
}
