/*
 * Decides whether the mobile app matches a back office, in two separate checks.
 * MobileAppIsCompatibleWithBackOffice compares the device app-name prefix expected for the
 * product. MobileAppIsOlderThanBackOffice reads the stored back-office version string and parses
 * it with a product-specific matrix method (MMMatrix, MXMatrix or OMMatrix) to get a release
 * number. VersionsAreCompatible then compares that number with the app's own release number from
 * GetDmaReleaseVersion. ProductName is shared state: once set by either overload taking a Product,
 * the parameterless overloads keep using it, and the matrices store the parsed release in
 * NumberOfVersionToCompare.
 */
using DMA.Common.Enums;
using CyveRo.Mobile.Core.Interfaces;
using CyveRo.Mobile.Core.Models;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using CyveRo.Mobile.Core.Helpers;

namespace CyveRo.Mobile.Core.Sal
{
    public class CompatibilityService : ICompatibilityService
    {
        #region Declarations

        private readonly ICurrentConfigService currentConfigService;
        private readonly IDBService dBService;
        private readonly IDeviceInfo deviceInfo;
        private readonly IMainSettings settings;

        #endregion Declarations

        #region Consructor

        public CompatibilityService(ICurrentConfigService currentConfigService,IMainSettings settings, IDBService dBService, IDeviceInfo deviceInfo)
        {
            this.currentConfigService = currentConfigService;
            this.settings = settings;
            this.dBService = dBService;
            this.deviceInfo = deviceInfo;
        }

        #endregion Consructor

        #region Properties

        /// <summary>
        /// Queries the database on every access and takes the first stored row, or null if none
        /// exists. The matrix methods read this property several times per call.
        /// </summary>
        public string BackOfficeVersion => dBService.GetItems<BackOfficeVersion>().FirstOrDefault()?.BackOfficeVersion;

        /// <summary>
        /// Recomputed on each read from settings.AppVersion, so a changed setting is picked up
        /// immediately.
        /// </summary>
        public string DmaReleaseVersion => GetDmaReleaseVersion();

        /// <summary>
        /// Written as a side effect of the matrix methods. It holds the release number parsed from
        /// the back-office version by the last older-than check.
        /// </summary>
        public int NumberOfVersionToCompare { get; private set;}

        /// <summary>
        /// Null until a Product overload runs or a parameterless check falls back to the current
        /// config.
        /// </summary>
        public Product? ProductName { get; private set; }

        #endregion Properties

        #region Public Methods

        /// <summary>
        /// Determine if the application is compatible with the selected backoffice
        /// </summary>
        /// <param name="productName">The Product to know the version of backoffice selected</param>
        /// <returns></returns>
        public bool MobileAppIsCompatibleWithBackOffice(Product productName)
        {
            ProductName = productName;
            return MobileAppIsCompatibleWithBackOffice();
        }

        /// <summary>
        /// Determine if the application is compatible with the current backoffice as connected to current user
        /// </summary>
        /// <returns></returns>
        public bool MobileAppIsCompatibleWithBackOffice()
        {
            // The fallback runs only while ProductName is null, so a product passed earlier wins
            // over the config.
            if (ProductName == null)
            {
                ProductName = currentConfigService.CurrentConfig.ProductName;
            }

            // A product still null after the fallback matches no case and falls to the default, so
            // the method returns true.
            switch (ProductName)
            {
                case Product.MixMaint:
                    // Prefix checks use CurrentCultureIgnoreCase. This product accepts either of
                    // two prefixes, while each other listed product accepts exactly one.
                    return deviceInfo.AppName.StartsWith("com.dimomaint.app", System.StringComparison.CurrentCultureIgnoreCase) || deviceInfo.AppName.StartsWith("com.dimomaint.mx", System.StringComparison.CurrentCultureIgnoreCase);
                case Product.OpenMaint:
                    return deviceInfo.AppName.StartsWith("com.dimomaint.om", System.StringComparison.CurrentCultureIgnoreCase);
                case Product.MediaMaint:
                    return deviceInfo.AppName.StartsWith("com.dimomaint.mm", System.StringComparison.CurrentCultureIgnoreCase);
                // Products with no prefix rule are treated as compatible.
                default:
                    return true;
            }
        }

        /// <summary>
        /// Determine if the backoffice is compatible with the selected application
        /// </summary>
        /// <param name="productName">The Product to know the version of backoffice selected</param>
        /// <returns></returns>
        public bool? MobileAppIsOlderThanBackOffice(Product productName)
        {
            ProductName = productName;
            return MobileAppIsOlderThanBackOffice();
        }

        /// <summary>
        /// Determine if the backoffice is compatible with the current Application
        /// </summary>
        /// <returns></returns>
        public bool? MobileAppIsOlderThanBackOffice()
        {
            // With no stored back-office version, or an empty one, the method answers false
            // without looking at the product.
            if (string.IsNullOrEmpty(BackOfficeVersion))
            {
                return false;
            }

            if (!ProductName.HasValue)
            {
                ProductName = currentConfigService.CurrentConfig.ProductName;
            }

            if (!ProductName.HasValue)
            {
                // With no product from either the caller or the config, the version is parsed with
                // the MMMatrix rules, the same as the default case.
                return MMMatrix();
            }

            switch (ProductName)
            {
                case Product.MixMaint:
                    return MXMatrix();
                case Product.MediaMaint:
                    return MMMatrix();
                case Product.OpenMaint:
                    return OMMatrix();
                default:
                    return MMMatrix();
            }
        }

        #endregion Public Methods

        #region Private Methods


        /// <summary>
        /// Gets the major release number from the application version
        /// </summary>
        /// <returns></returns>
        private string GetDmaReleaseVersion()
        {
            // Takes the leading digits of the integer AppVersion. For example, 120304 is over
            // 100000 and gives "12", while 95000 gives "9".
            string version = string.Empty;
            if (settings.AppVersion > 100000)
            {
                version = settings.AppVersion.ToString(CultureInfo.InvariantCulture).Substring(0, 2);
            }
            else
            {
                version = settings.AppVersion.ToString(CultureInfo.InvariantCulture).Substring(0, 1);

                // A negative AppVersion starts with a minus sign, so its first character is "-",
                // which is mapped to release "1".
                if (version == "-")
                    version = "1";
            }

            return version;
        }

        /// <summary>
        /// MediaMaint matrix release.
        /// </summary>
        private bool? MMMatrix()
        {
            // Expects ".W" in the version (matched ignoring case) and keeps everything before it.
            // For example, "3.10.2.W1" becomes "3.10.2".
            string mobileAppVersion = BackOfficeVersion.Substring(0, BackOfficeVersion.IndexOf(".W", StringComparison.CurrentCultureIgnoreCase));

            // Takes the second dot-separated part, so "3.10.2" gives "10". A string with fewer
            // than two parts throws here.
            string removeMajorVersion = mobileAppVersion.Split(new string[] { "." }, StringSplitOptions.RemoveEmptyEntries)[1];

            var minorVersion = int.Parse(removeMajorVersion, NumberStyles.Integer, CultureInfo.InvariantCulture);
            NumberOfVersionToCompare = minorVersion;

            // Only minor numbers above 8 are compared against the app release. For example, 10
            // goes to VersionsAreCompatible("10").
            if (minorVersion > 8)
            {
                return VersionsAreCompatible(removeMajorVersion);
            }

            // Minor numbers 0, 1, 3, 4, 6, 7 and 8 mean the app is not older.
            switch (minorVersion)
            {
                case 0:
                case 1:
                case 3:
                case 4:
                case 6:
                case 7:
                case 8:
                    return false;
            }

            // Any other value of 8 or below, including 2 and 5, returns null.
            return null; // No error checking if minorVersion is 2 or 5
        }

        /// <summary>
        /// MixMaint matrix release.
        /// </summary>
        private bool? MXMatrix()
        {
            // Takes the text after the last "-", then after the last "/", then splits it on dots.
            // For example, "x-y/1.14.2.0.7" yields the parts 1, 14, 2, 0, 7.
            string[] splitMajor = BackOfficeVersion.Split(new string[] { "-" }, StringSplitOptions.RemoveEmptyEntries);
            string[] splitMinor = splitMajor[splitMajor.Length - 1].Split(new string[] { "/" }, StringSplitOptions.RemoveEmptyEntries);
            string[] splitPatch = splitMinor[splitMinor.Length - 1].Split(new string[] { "." }, StringSplitOptions.RemoveEmptyEntries);

            int counter = 0;
            string minor = string.Empty;

            // Walks the parts backwards and keeps the fourth from the end. In the example above it
            // counts 7, 0, 2, 14 and keeps "14". With fewer than four parts, minor stays empty.
            for (int i = splitPatch.Length - 1; i >= 0; i--)
            {
                counter++;

                if (counter == 4)
                {
                    minor = splitPatch[i].Trim();
                    break;
                }
            }

            // The parsed value is stored before the checks below, so the property is updated even
            // when the method returns null.
            NumberOfVersionToCompare = int.Parse(minor, NumberStyles.Integer, CultureInfo.InvariantCulture);

            // A parsed value of 1 gives null instead of a comparison.
            if (NumberOfVersionToCompare == 1) return null; // Empty

            return VersionsAreCompatible(minor);
        }

        /// <summary>
        /// OpenMaint matrix release.
        /// </summary>
        private bool? OMMatrix()
        {
            // Maps major.minor back-office versions to release numbers. Versions starting with "R"
            // carry their release number directly after the letter instead.
            var mappedVersions = new Dictionary<string, string>()
            {
                { "1.5", "12" },
                { "1.6", "13" },
                { "1.7", "14" },
                { "1.8", "15" }
            };

            string boVersion = BackOfficeVersion;

            while (boVersion.LastIndexOf('.') != boVersion.IndexOf('.'))
            {
                boVersion = boVersion.Substring(0, boVersion.LastIndexOf('.'));
            }

            // A trimmed version that is neither in the table nor prefixed with "R" means the app
            // is not older.
            if (!mappedVersions.ContainsKey(boVersion) && !boVersion.StartsWith("R"))
            {
                return false;
            }

            string relevantVersion;
            // For example, "R16" gives "16", while "1.7" maps to "14".
            if (boVersion.StartsWith("R"))
            {
                relevantVersion = boVersion.Substring(1);
            }
            else
            {
                relevantVersion = mappedVersions[boVersion];
            }
            NumberOfVersionToCompare = Convert.ToInt32(relevantVersion);

            return VersionsAreCompatible(relevantVersion);
        }

        /// <summary>
        /// Despite its name, this method answers whether the app is older. It returns true when the
        /// app release is lower than the back-office release, false when it is higher, and null
        /// when they match.
        /// </summary>
        private bool? VersionsAreCompatible(string relevantVersion)
        {
            // A quick string match avoids parsing. Strings that differ but have equal numeric
            // values, such as "09" and "9", pass both comparisons below and reach the final null.
            if (DmaReleaseVersion == relevantVersion)
            {
                return null;
            }
            if (int.Parse(DmaReleaseVersion, NumberStyles.Integer, CultureInfo.InvariantCulture) < int.Parse(relevantVersion, NumberStyles.Integer, CultureInfo.InvariantCulture))
            {
                return true;
            }
            if (int.Parse(DmaReleaseVersion, NumberStyles.Integer, CultureInfo.InvariantCulture) > int.Parse(relevantVersion, NumberStyles.Integer, CultureInfo.InvariantCulture))
            {
                return false;
            }
            return null;
        }

        #endregion Private Methods
    }
}
