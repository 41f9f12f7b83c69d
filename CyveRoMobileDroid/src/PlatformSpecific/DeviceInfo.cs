/*
 * Gives the shared code device, app and platform facts for Android through IDeviceInfo, and builds
 * app identifiers. Values that need a context resolve the current top activity through the
 * MvvmCross IoC container each time they are read, so an activity must be in front. These include
 * package info, the secure Android ID, the telephony service and permission checks. DeviceName and
 * PhoneId catch any exception from their reads and fall back to an empty string instead of
 * failing.
 */
using Android;
using Android.Content;
using Android.Content.PM;
using Android.Hardware;
using Android.Nfc;
using Android.OS;
using Android.Telephony;
using AndroidX.Core.App;
using CyveRo.Mobile.Core.Interfaces;

using MvvmCross;
using MvvmCross.Platforms.Android;
using System;
using System.Collections.Generic;
using System.Security;

namespace CyveRo.Mobile.Droid.PlatformSpecific
{
    public class DeviceInfo : IDeviceInfo
    {
        public DeviceInfo()
            : base()
        {
        }

        /// <summary>
        /// AppName and AppVersion both fetch fresh package info from the current activity each time
        /// they are read.
        /// </summary>
        public string AppName => PackageAppInfo().PackageName;

        public string AppVersion => PackageAppInfo().VersionName;

        public string DeviceName
        {
            get
            {
                string deviceName = string.Empty;
                try
                {
                    deviceName = Build.Model;
                }
                catch (Exception)
                {
                }

                return deviceName;
            }
        }

        public string OSVersion
        {
            get
            {
                return AppPlatformType.Android.ToString() + " " + Build.VERSION.Release;
            }
        }

        /// <summary>
        /// Joins the device serial and the secure Android ID. Each part is caught separately, so a
        /// failure in one leaves that part empty and keeps the other. If both fail, the result is
        /// an empty string.
        /// </summary>
        public string PhoneId
        {
            get
            {
                string subscriberId = string.Empty;
                try
                {
                    subscriberId = Build.GetSerial();
                }
                catch (Exception)
                {
                }
                string androidId = string.Empty;
                try
                {
                    IMvxAndroidCurrentTopActivity currentActivity = Mvx.IoCProvider.Resolve<IMvxAndroidCurrentTopActivity>();
                    Android.App.Activity activity = currentActivity.Activity;
                    androidId = Android.Provider.Settings.Secure.GetString(activity.ContentResolver, Android.Provider.Settings.Secure.AndroidId);
                }
                catch (Exception)
                {
                }
                return subscriberId + androidId;
            }
        }

        public string PhoneModel
        {
            get
            {
                return Build.Model;
            }
        }

        public string Platform
        {
            get
            {
                return AppPlatformType.Android.ToString();
            }
        }

        public AppPlatformType PlatformType
        {
            get
            {
                return AppPlatformType.Android;
            }
        }

        /// <summary>
        /// Plain GUID text with no prefix, suffix or phone id.
        /// </summary>
        public string GenerateAppId()
        {
            return GenerateAppId(false, null, null);
        }

        /// <summary>
        /// Appends prefix, a new GUID, the optional PhoneId and suffix in that order, skipping a
        /// null or empty prefix or suffix. Example: prefix "A-", suffix "-Z" and no phone id give
        /// "A-", then the 36-character GUID text, then "-Z".
        /// </summary>
        public string GenerateAppId(bool usingPhoneId, string prefix, string suffix)
        {
            string retour = string.Empty;
            if (!string.IsNullOrEmpty(prefix))
            {
                retour += prefix;
            }
            retour += Guid.NewGuid().ToString();
            if (usingPhoneId)
            {
                retour += PhoneId;
            }
            if (!string.IsNullOrEmpty(suffix))
            {
                retour += suffix;
            }
            return retour;
        }

        public int GetPhotoMaxDimensions()
        {
            return 2000;
        }

        public bool HasPhoneSupported()
        {
            IMvxAndroidCurrentTopActivity currentActivity = Mvx.IoCProvider.Resolve<IMvxAndroidCurrentTopActivity>();
            Android.App.Activity activity = currentActivity.Activity;

            TelephonyManager tel = activity.GetSystemService(Context.TelephonyService) as TelephonyManager;
            // A missing telephony service and a phone type of None both count as no phone support.
            return tel != null && tel.PhoneType != PhoneType.None;
        }

        public bool IsZebraDevice()
        {
            // Exact, case-sensitive comparison of Build.Model with the two listed model strings.
            return PhoneModel.Equals("TC20") || PhoneModel.Equals("MC93");
        }

        public bool NeedHideProgressViewDuringOidcConnection()
        {
            return false;
        }

        public bool RequestPhotosPermissions()
        {
            string[] permissions = new string[] { Manifest.Permission.Camera, Manifest.Permission.ReadExternalStorage, Manifest.Permission.WriteExternalStorage };
            // The request code goes to the activity so the permission result can be matched to
            // this request.
            return RequestPersmission(permissions, 30002);
        }

        private PackageInfo PackageAppInfo()
        {
            IMvxAndroidCurrentTopActivity currentActivity = Mvx.IoCProvider.Resolve<IMvxAndroidCurrentTopActivity>();
            Android.App.Activity activity = currentActivity.Activity;
            // Flags value 0 asks for the basic package info only.
            return activity.PackageManager.GetPackageInfo(activity.PackageName, 0);
        }

        /// <summary>
        /// Only permissions not yet granted are requested, and nothing is requested when all are
        /// granted. Below API level 23, Android grants permissions at install time, so the check is
        /// skipped. Both branches return true without waiting for the user's answer.
        /// </summary>
        private bool RequestPersmission(String[] permissions, int permissionCode)
        {
            if ((int)Build.VERSION.SdkInt >= 23)
            {
                IMvxAndroidCurrentTopActivity currentActivity = Mvx.IoCProvider.Resolve<IMvxAndroidCurrentTopActivity>();
                Android.App.Activity activity = currentActivity.Activity;
                List<string> neededPermissions = new List<string>();
                foreach (string currentPermission in permissions)
                {
                    Permission state = AndroidX.Core.Content.ContextCompat.CheckSelfPermission(activity, currentPermission);
                    if (state != Permission.Granted)
                    {
                        neededPermissions.Add(currentPermission);
                    }
                }

                if (neededPermissions.Count > 0)
                {
                    ActivityCompat.RequestPermissions(activity, neededPermissions.ToArray(), permissionCode);
                }

                return true;
            }
            else
            {
                return true;
            }
        }
    }
}
