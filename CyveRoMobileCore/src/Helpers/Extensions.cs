/*
 * Extension helpers that map back-office code strings to enum values, read enum-member and type
 * attributes by reflection, strip diacritics and split lists. The three BackofficeCodeTo methods,
 * GetControlType and GetDocumentCode share one pattern. Each checks a static dictionary, otherwise
 * scans the enum or reflects on its member, and stores only successful results, so later calls
 * with the same key skip the work. Unmatched input returns a fallback value that is not cached.
 * TypeToUrlAttribute marks a class with the name that GetWSName returns.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using DMA.Common;
using DMA.Common.Enums;
using DMA.Common.Interfaces;

namespace CyveRo.Mobile.Core.Helpers
{
    /// <summary>
    /// Allowed on classes only. GetWSName reads UrlName from it and turns a null UrlName into an
    /// empty string.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class TypeToUrlAttribute : Attribute
    {
        public TypeToUrlAttribute(string urlName)
        {
            UrlName = urlName;
        }

        public string UrlName { get; private set; }
    }


    public static class Extensions
    {
        /// <summary>
        /// These caches are filled lazily by the methods below. Each holds only keys whose lookup
        /// succeeded, so a code with no matching enum value is scanned again on every call.
        /// </summary>
        private static readonly Dictionary<string, ControlIdentifier> BackofficeCodeToControlIdentifierDict =
            new Dictionary<string, ControlIdentifier>();

        private static readonly Dictionary<string, RightDocumentCode> BackofficeCodeToRightDocumentCodeDict =
            new Dictionary<string, RightDocumentCode>();

        private static readonly Dictionary<string, RightDocumentTypes> BackofficeCodeToRightDocumentTypesDict =
            new Dictionary<string, RightDocumentTypes>();

        private static readonly Dictionary<ControlIdentifier, ControlType> ControlTypeOfControlIdentifier =
            new Dictionary<ControlIdentifier, ControlType>();

        private static readonly Dictionary<ControlIdentifier, RightDocumentCode> DocumentCodeOfControlIdentifier =
            new Dictionary<ControlIdentifier, RightDocumentCode>();

        /// <summary>
        /// Returns the first ControlIdentifier whose GetBackOfficeCode equals the input by ordinal
        /// string comparison. Null or empty input returns None without a scan. A code that matches
        /// no value also returns None and is not cached.
        /// </summary>
        public static ControlIdentifier BackofficeCodeToControlIdentifier(this string backOfficeCode)
        {
            if (string.IsNullOrEmpty(backOfficeCode))
                return ControlIdentifier.None;

            if (BackofficeCodeToControlIdentifierDict.ContainsKey(backOfficeCode))
                return BackofficeCodeToControlIdentifierDict[backOfficeCode];


            var result = ControlIdentifier.None;

            // Enum.GetValues returns values sorted by their underlying value, so if two values
            // share a code, the first one in that order wins.
            foreach (ControlIdentifier r in Enum.GetValues(typeof(ControlIdentifier)))
                if (r.GetBackOfficeCode() == backOfficeCode)
                {
                    result = r;
                    BackofficeCodeToControlIdentifierDict[backOfficeCode] = result;
                    break;
                }

            return result;
        }

        /// <summary>
        /// Same lookup as BackofficeCodeToControlIdentifier, over RightDocumentCode. Missing is the
        /// fallback for null, empty or unmatched codes.
        /// </summary>
        public static RightDocumentCode BackofficeCodeToRightDocumentCode(this string backOfficeCode)
        {
            if (string.IsNullOrEmpty(backOfficeCode))
                return RightDocumentCode.Missing;

            if (BackofficeCodeToRightDocumentCodeDict.ContainsKey(backOfficeCode))
                return BackofficeCodeToRightDocumentCodeDict[backOfficeCode];


            var result = RightDocumentCode.Missing;

            foreach (RightDocumentCode r in Enum.GetValues(typeof(RightDocumentCode)))
                if (r.GetBackOfficeCode() == backOfficeCode)
                {
                    result = r;
                    BackofficeCodeToRightDocumentCodeDict[backOfficeCode] = result;
                    break;
                }

            return result;
        }


        /// <summary>
        /// Same lookup again, over RightDocumentTypes. MissingRights is the uncached fallback.
        /// </summary>
        public static RightDocumentTypes BackofficeCodeToRightDocumentTypes(this string backOfficeCode)
        {
            if (string.IsNullOrEmpty(backOfficeCode))
                return RightDocumentTypes.MissingRights;

            if (BackofficeCodeToRightDocumentTypesDict.ContainsKey(backOfficeCode))
                return BackofficeCodeToRightDocumentTypesDict[backOfficeCode];


            var result = RightDocumentTypes.MissingRights;

            foreach (RightDocumentTypes r in Enum.GetValues(typeof(RightDocumentTypes)))
                if (r.GetBackOfficeCode() == backOfficeCode)
                {
                    result = r;
                    BackofficeCodeToRightDocumentTypesDict[backOfficeCode] = result;
                    break;
                }

            return result;
        }


        /// <summary>
        /// Reads the ControlType from the ControlTypeAttribute on the enum member named by the
        /// value. GridRecord is returned when the member has no such attribute, and only results
        /// that come from the attribute are cached.
        /// </summary>
        public static ControlType GetControlType(this ControlIdentifier controlIdentifier)
        {
            var result = ControlType.GridRecord;

            if (!ControlTypeOfControlIdentifier.ContainsKey(controlIdentifier))
            {
                var enumType = controlIdentifier.GetType();
                var controlIdentifierString = controlIdentifier.ToString();
                // Members are matched by name because ToString gives the member name. A numeric
                // value with no declared member makes ToString return digits, so no member matches
                // and the default stays.
                var member = enumType.GetTypeInfo().DeclaredMembers
                    .FirstOrDefault(x => x.Name == controlIdentifierString);


                if (member != null)
                {
                    var attributes = member.GetCustomAttributes(typeof(ControlTypeAttribute), false);

                    if (attributes != null && attributes.Length > 0)
                    {
                        // Only the first attribute is used, and attributes on base members are not
                        // looked up because inherit is false.
                        result = ((ControlTypeAttribute)attributes[0]).ControlType;
                        ControlTypeOfControlIdentifier[controlIdentifier] = result;
                    }
                }
            }
            else
                result = ControlTypeOfControlIdentifier[controlIdentifier];

            return result;
        }

        /// <summary>
        /// Same pattern as GetControlType, reading RightDocumentCodesAttribute.DocumentCode.
        /// Missing is the uncached default.
        /// </summary>
        public static RightDocumentCode GetDocumentCode(this ControlIdentifier controlIdentifier)
        {
            var result = RightDocumentCode.Missing;

            if (!DocumentCodeOfControlIdentifier.ContainsKey(controlIdentifier))
            {
                var enumType = controlIdentifier.GetType();
                var controlIdentifierString = controlIdentifier.ToString();
                var member = enumType.GetTypeInfo().DeclaredMembers
                    .FirstOrDefault(x => x.Name == controlIdentifierString);


                if (member != null)
                {
                    var attributes = member.GetCustomAttributes(typeof(RightDocumentCodesAttribute), false);

                    if (attributes != null && attributes.Length > 0)
                    {
                        result = ((RightDocumentCodesAttribute)attributes[0]).DocumentCode;
                        DocumentCodeOfControlIdentifier[controlIdentifier] = result;
                    }
                }
            }
            else
                result = DocumentCodeOfControlIdentifier[controlIdentifier];

            return result;
        }

        /// <summary>
        /// Returns the ErrorLabelAttribute text of the member, otherwise the member name from
        /// ToString, and an empty string for null. Nothing is cached, so every call reflects again.
        /// </summary>
        public static string GetErrorLabel(this Enum label)
        {
            if (label != null)
            {
                var enumType = label.GetType();
                var member = enumType.GetTypeInfo().DeclaredMembers.FirstOrDefault(x => x.Name == label.ToString());

                if (member != null)
                {
                    var attributes = member.GetCustomAttributes(typeof(ErrorLabelAttribute), false);

                    if (attributes != null && attributes.Length > 0)
                        return ((ErrorLabelAttribute)attributes[0]).Label;
                }

                return label.ToString();
            }

            return string.Empty;
        }

        /// <summary>
        /// Returns AppScreenCode from the AppScreenAttribute declared on the view model's runtime
        /// type, not on its base classes. AppScreen.None is returned when the attribute is absent.
        /// </summary>
        public static AppScreen GetScreenAttribute(this IMobileViewModelProperties viewModel)
        {
            var vmType = viewModel.GetType();

            if (vmType != null)
            {
                var attribute = vmType.GetTypeInfo().GetCustomAttribute<AppScreenAttribute>(false);
                if (attribute != null)
                    return attribute.AppScreenCode;
            }

            return AppScreen.None;
        }

        /// <summary>
        /// A null type, a type without TypeToUrlAttribute and a null UrlName all give an empty
        /// string, so callers never receive null.
        /// </summary>
        public static string GetWSName(this Type t)
        {
            if (t != null)
            {
                var attribute = t.GetTypeInfo().GetCustomAttribute<TypeToUrlAttribute>(false);
                if (attribute != null)
                    return attribute.UrlName ?? string.Empty;
            }

            return string.Empty;
        }

        /// <summary>
        /// True when the text starts or ends with white space, so that Trim would change it.
        /// </summary>
        public static bool IsTrimmable(this string s)
        {
            return !string.IsNullOrEmpty(s) && (char.IsWhiteSpace(s[0]) || char.IsWhiteSpace(s[s.Length - 1]));
        }

        /// <summary>
        /// For each character, appends the Value of the first ForeignCharacters entry whose Key
        /// contains that character, otherwise the character itself. A replacement may be longer
        /// than one character. s must not be null, because foreach over null throws.
        /// </summary>
        public static string RemoveDiacritics(this string s)
        {
            var sb = string.Empty;
            foreach (var c in s)
            {
                // The length recorded before the inner loop shows, when compared afterwards,
                // whether a replacement was appended. If none was, the original character is kept.
                var length = sb.Length;

                foreach (var entry in StringHelper.ForeignCharacters)
                    if (entry.Key.IndexOf(c) != -1)
                    {
                        sb += entry.Value;
                        break;
                    }

                if (length == sb.Length) sb += c;
            }

            return sb;
        }

        /// <summary>
        /// Char form of the same lookup. It keeps only the first character of the replacement, so a
        /// multi-character Value is cut down to one char.
        /// </summary>
        public static char RemoveDiacritics(this char c)
        {
            foreach (var entry in StringHelper.ForeignCharacters)
                if (entry.Key.IndexOf(c) != -1)
                    return entry.Value[0];

            return c;
        }

        /// <summary>
        /// Lazily yields consecutive chunks of nSize items, each a new list from GetRange, with the
        /// last one possibly shorter. Example: 5 items with nSize 2 yield [0,1], [2,3], [4]. An
        /// empty list yields nothing, and nSize must be positive.
        /// </summary>
        public static IEnumerable<List<T>> Split<T>(this List<T> toSplit, int nSize)
        {
            for (var i = 0; i < toSplit.Count; i += nSize)
                yield return toSplit.GetRange(i, Math.Min(nSize, toSplit.Count - i));
        }
    }
}
