/*
 * Contract for culture-aware number and date handling and for display labels of coded objects.
 * Most date members come as DateTime and DateTimeOffset overloads for display, ISO output and
 * local conversion, alongside helpers that start from a UTC value. Number parsing is prepared by
 * turning an object into a string, with or without an explicit CultureInfo.
 */
using CyveRo.Mobile.Core.Models;
using System;
using System.Globalization;

namespace CyveRo.Mobile.Core.Interfaces
{
    public interface ICultureAndGlobalizationService
    {
        /// <summary>
        /// Returns the string to hand to a number TryParse; this overload takes the culture
        /// explicitly, the next one does not.
        /// </summary>
        string BeforeNumberTryParse(CultureInfo ci, object parameters);

        string BeforeNumberTryParse(object parameters);

        string F2Format(decimal number);

        string DisplayDate(DateTime datetime);

        string DisplayDateAndTime(DateTime datetime);

        string DisplayTime(DateTime datetime);

        string DisplayTimeWithSeconds(DateTime datetime);
        
        DateTime GetDateTimeNow();

        /// <summary>
        /// Pairs with GetDayUpperLimit to give the two bounds of the day that holds the given
        /// datetime.
        /// </summary>
        DateTime GetDayLowerLimit(DateTime datetime);

        DateTime GetDayUpperLimit(DateTime datetime);

        string ToIsoFormat(DateTime datetime);

        DateTime ToLocalDateTime(DateTime datetime);

        string ToLocalIsoFormat(DateTime datetime);

        /// <summary>
        /// Returns an int comparison of the given UTC date against the current UTC time.
        /// </summary>
        int CompareWithUtcNow(DateTime utcDateTime);

        DateTimeOffset ConvertUtcDatetimeToLocalDateTimeOffset(DateTime utcDatetime);

        string DisplayDate(DateTimeOffset datetime);

        string DisplayDateAndTime(DateTimeOffset datetime);

        string DisplayTime(DateTimeOffset datetime);

        DateTimeOffset FromUtcAndLocalTimezone(DateTime utcDateTime);

        /// <summary>
        /// Builds the offset value from a UTC DateTime and an explicit offset, where
        /// FromUtcAndLocalTimezone uses the local timezone instead.
        /// </summary>
        DateTimeOffset FromUtcAndOffset(DateTime utcDateTime, TimeSpan offset);

        DateTimeOffset GetDateTimeOffsetNow();

        DateTimeOffset GetDateTimeOffsetNowRoundToMinute();

        string ToIsoFormat(DateTimeOffset datetime);

        DateTimeOffset ToLocalDateTime(DateTimeOffset datetime);

        string ToLocalIsoFormat(DateTimeOffset datetime);

        /// <summary>
        /// Get full text
        /// </summary>
        /// <returns>Full text: code - designation</returns>
        string GetFullTextWhenObjectSelected(string code, string designation);

        /// <summary>
        /// Get full name
        /// </summary>
        /// <returns>Code - Nom/Prénom/Lib/Raison Sociale</returns>
        string GetNameFromBackOfficeRecipient(BackOfficeRecipient backOfficeRecipient);

        /// <summary>
        /// Get full name
        /// </summary>
        /// <returns>Code - Nom/Prénom/Lib/Raison Sociale</returns>
        string GetNameFromBackOfficeTechnician(BackOfficeTechnician backOfficeTechnician);
    }
}
