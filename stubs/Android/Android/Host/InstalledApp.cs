// Part of the stand-in device: another app installed on the device, described by the intents it handles.
using System;
using Android.Content;

namespace Android.Host
{
    /// <summary>
    /// An app of the device (other than the app under test) and the intents it handles.
    /// </summary>
    public sealed class InstalledApp
    {
        /// <summary>
        /// An app handling the action on data of the scheme and/or MIME type (null: any).
        /// </summary>
        public InstalledApp(string packageName, string action, string scheme, string mimeType)
        {
            PackageName = packageName;
            ActivityName = packageName + ".MainActivity";
            Action = action;
            Scheme = scheme;
            MimeType = mimeType;
        }

        /// <summary>Package of the app.</summary>
        public string PackageName { get; }

        /// <summary>Activity that handles the intents.</summary>
        public string ActivityName { get; }

        /// <summary>Action handled.</summary>
        public string Action { get; }

        /// <summary>Data scheme handled, or null for any.</summary>
        public string Scheme { get; }

        /// <summary>MIME type handled ("image/*" style wildcards allowed), or null for any.</summary>
        public string MimeType { get; }

        /// <summary>
        /// True when the app handles the intent.
        /// </summary>
        public bool Handles(Intent intent)
        {
            if (intent.Action != Action)
                return false;
            if (Scheme != null && !string.Equals(intent.Data?.Scheme, Scheme, StringComparison.OrdinalIgnoreCase))
                return false;
            if (MimeType == null)
                return true;
            string type = intent.Type;
            if (type == null)
                return false;
            return MimeType == "*/*" || MimeType == type || (MimeType.EndsWith("/*", StringComparison.Ordinal) && type.StartsWith(MimeType.Substring(0, MimeType.Length - 1), StringComparison.Ordinal));
        }
    }
}
