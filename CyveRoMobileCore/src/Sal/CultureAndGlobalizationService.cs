/*
 * Central helpers for culture-aware number and date formatting and for time conversion. Display
 * helpers are overloaded for DateTime and DateTimeOffset, each with a variant that uses the
 * current culture. Only the DisplayDateAndTime variants convert to local time first; DisplayDate
 * and DisplayTime format the value exactly as given. "Now" differs by type: GetDateTimeNow returns
 * UTC, while GetDateTimeOffsetNow returns local time with its offset.
 */
using DMA.Common.Models;
using CyveRo.Mobile.Core.Interfaces;
using CyveRo.Mobile.Core.Models;
using System;
using System.Globalization;

namespace CyveRo.Mobile.Core.Sal
{
    public class CultureAndGlobalizationService : ICultureAndGlobalizationService
    {
        public string BeforeNumberTryParse(CultureInfo ci, object parameters)
        {
            // Assumes the culture's decimal separator is a single character, since Convert.ToChar
            // throws otherwise.
            var separator = Convert.ToChar(ci.NumberFormat.NumberDecimalSeparator, ci);
            // Both commas and dots become the culture's separator. For example, "1,5" becomes
            // "1.5" under a dot culture, but "1,234.5" becomes "1.234.5", so a grouping separator
            // in the input is not preserved as such.
            var localParameters = parameters.ToString().Replace(',', separator).Replace('.', separator);

            return localParameters;
        }

        public string BeforeNumberTryParse(object parameters)
        {
            return BeforeNumberTryParse(CultureInfo.CurrentCulture, parameters);
        }

        public const string IsoFormat = "o";
        public const string StringF2Format = "F2";
        public string F2Format(decimal number)
        {
            return number.ToString(StringF2Format, CultureInfo.CurrentCulture);
        }

        public string DisplayDate(DateTime datetime, IFormatProvider ci)
        {
            return datetime.ToString("d", ci);
        }

        public string DisplayDate(DateTime datetime)
        {
            return DisplayDate(datetime, CultureInfo.CurrentCulture);
        }
        /// <summary>
        /// Converts to local time before formatting, then joins the date and time with "-". The
        /// result is culture-dependent, such as "short date-short time".
        /// </summary>
        public string DisplayDateAndTime(DateTime datetime, IFormatProvider ci)
        {
            var localDateTime = ToLocalDateTime(datetime);
            return DisplayDate(localDateTime, ci) + "-" + DisplayTime(localDateTime, ci);
        }

        public string DisplayDateAndTime(DateTime datetime)
        {
            return DisplayDateAndTime(datetime, CultureInfo.CurrentCulture);
        }

        public string DisplayTime(DateTime datetime, IFormatProvider ci)
        {
            return datetime.ToString("t", ci);
        }

        public string DisplayTime(DateTime datetime)
        {
            return DisplayTime(datetime, CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// There is no DateTime overload with a format provider, so this call uses the implicit
        /// conversion to DateTimeOffset. A Utc-kind value keeps offset zero, and other kinds take
        /// the local offset.
        /// </summary>
        public string DisplayTimeWithSeconds(DateTime datetime)
        {
            return DisplayTimeWithSeconds(datetime, CultureInfo.CurrentCulture);
        }

        public DateTime GetDateTimeNow()
        {
            // Returns UTC, unlike GetDateTimeOffsetNow, which returns local time.
            return DateTime.UtcNow;
        }

        public DateTime GetDayLowerLimit(DateTime datetime)
        {
            return datetime.Date;
        }

        public DateTime GetDayUpperLimit(DateTime datetime)
        {
            // Returns DateTime.MaxValue unchanged, because adding a day to it would overflow.
            if (DateTime.Compare(datetime, DateTime.MaxValue) == 0)
                return DateTime.MaxValue;

            // Any time on a day yields 23:59:59.999 of that same day, one millisecond before the
            // next midnight.
            var tmpDateTime = datetime.Date.AddDays(1).Date.AddMilliseconds(-1);

            return tmpDateTime;
        }

        public string ToIsoFormat(DateTime datetime)
        {
            // Converts to UTC before writing the round-trip "o" format. ToLocalIsoFormat skips
            // this conversion and keeps the value's own kind or offset.
            return datetime.ToUniversalTime().ToString(IsoFormat, CultureInfo.InvariantCulture);
        }

        public DateTime ToLocalDateTime(DateTime datetime)
        {
            return datetime.ToLocalTime();
        }

        public string ToLocalIsoFormat(DateTime datetime)
        {
            return datetime.ToString(IsoFormat, CultureInfo.InvariantCulture);
        }

        public int CompareWithUtcNow(DateTime utcDateTime)
        {
            // DateTime.CompareTo ignores Kind, so the argument must already be UTC. The result is
            // negative when the argument is earlier than now.
            return utcDateTime.CompareTo(GetDateTimeOffsetNow().UtcDateTime);
        }

        public DateTimeOffset ConvertUtcDatetimeToLocalDateTimeOffset(DateTime utcDatetime)
        {
            // Uses the local offset in effect at the current moment, not at the given time.
            // FromUtcAndLocalTimezone instead looks up the offset at the given time. A Local-kind
            // input here would throw, because its offset would not be zero.
            return new DateTimeOffset(utcDatetime, TimeZoneInfo.Utc.BaseUtcOffset).ToOffset(TimeZoneInfo.Local.GetUtcOffset(DateTime.UtcNow));
        }

        public string DisplayDate(DateTimeOffset datetime, IFormatProvider ci)
        {
            return datetime.ToString("d", ci);
        }

        public string DisplayDate(DateTimeOffset datetime)
        {
            return DisplayDate(datetime, CultureInfo.CurrentCulture);
        }

        public string DisplayDateAndTime(DateTimeOffset datetime, IFormatProvider ci)
        {
            var localDateTime = ToLocalDateTime(datetime);
            return DisplayDate(localDateTime, ci) + "-" + DisplayTime(localDateTime, ci);
        }

        public string DisplayDateAndTime(DateTimeOffset datetime)
        {
            return DisplayDateAndTime(datetime, CultureInfo.CurrentCulture);
        }

        public string DisplayTime(DateTimeOffset datetime)
        {
            return DisplayTime(datetime, CultureInfo.CurrentCulture);
        }

        public string DisplayTime(DateTimeOffset datetime, IFormatProvider ci)
        {
            return datetime.ToString("t", ci);
        }

        public string DisplayTimeWithSeconds(DateTimeOffset datetime)
        {
            return DisplayTimeWithSeconds(datetime, CultureInfo.CurrentCulture);
        }

        public string DisplayTimeWithSeconds(DateTimeOffset datetime, IFormatProvider ci)
        {
            return datetime.ToString("T", ci);
        }

        public DateTimeOffset FromUtcAndLocalTimezone(DateTime utcDateTime)
        {
            // The offset is looked up at the given instant, so daylight-saving changes at that
            // date are respected.
            return FromUtcAndOffset(utcDateTime, TimeZoneInfo.Local.GetUtcOffset(utcDateTime));
        }

        /// <summary>
        /// The input must be UTC or Unspecified kind, since the DateTimeOffset constructor rejects
        /// a Local-kind value paired with a zero offset.
        /// </summary>
        public DateTimeOffset FromUtcAndOffset(DateTime utcDateTime, TimeSpan offset)
        {
            // First convert DateTime to UTC.
            var dateTimeOffset = new DateTimeOffset(utcDateTime, new TimeSpan(0));

            // Then convert to local time with offset.
            dateTimeOffset = dateTimeOffset.ToOffset(offset);

            return dateTimeOffset;
        }

        public DateTimeOffset GetDateTimeOffsetNow()
        {
            return DateTimeOffset.Now;
        }

        public DateTimeOffset GetDateTimeOffsetNowRoundToMinute()
        {
            DateTimeOffset now = GetDateTimeOffsetNow();
            // Drops the seconds and milliseconds rather than rounding. For example, 10:42:59.9
            // becomes 10:42:00, with the offset kept.
            DateTimeOffset nowRounded = new DateTimeOffset(now.Year, now.Month, now.Day, now.Hour, now.Minute, 0, 0, now.Offset);

            return nowRounded;
        }


        public string ToIsoFormat(DateTimeOffset datetime)
        {
            return datetime.ToUniversalTime().ToString(IsoFormat, CultureInfo.InvariantCulture);
        }

        public DateTimeOffset ToLocalDateTime(DateTimeOffset datetime)
        {
            return datetime.ToLocalTime();
        }

        public string ToLocalIsoFormat(DateTimeOffset datetime)
        {
            return datetime.ToString(IsoFormat, CultureInfo.InvariantCulture);
        }

        public string GetFullTextWhenObjectSelected(string code, string designation)
        {
            // Puts the code and the designation on separate lines, joined with the platform
            // newline.
            return string.Format(CultureInfo.CurrentCulture, "{0}{1}{2}", code, Environment.NewLine, designation);
        }

        public string GetNameFromBackOfficeRecipient(BackOfficeRecipient backOfficeRecipient)
        {
            // Formats the name as last name, a space, then first name; the same layout is used for
            // technicians below.
            return string.Format(CultureInfo.CurrentCulture, "{0} {1}", backOfficeRecipient.LastName, backOfficeRecipient.FirstName);
        }

        public string GetNameFromBackOfficeTechnician(BackOfficeTechnician backOfficeTechnician)
        {
            return string.Format(CultureInfo.CurrentCulture, "{0} {1}", backOfficeTechnician.LastName, backOfficeTechnician.FirstName);
        }
    }
}
