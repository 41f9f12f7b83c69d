/*
 * Abstract job task base shared by the work-order and work-report task types. It keeps an optional
 * reading time as a DateTimeOffset for JSON and as nullable UTC and offset columns for SQLite.
 * Setting ReadingDateTime updates the columns, and FromDB rebuilds the time from them.
 */
using System;
using CyveRo.Mobile.Core.Interfaces;
using DMA.Common.Models;
using Newtonsoft.Json;
using SQLite;

namespace CyveRo.Mobile.Core.Models
{
	public abstract class TimeWorkOrderJobTask : WorkOrderJobTask
	{
        #region Properties

		private DateTimeOffset? readingDateTime;

    	/// <summary>
    	/// Not a SQLite column; the two [JsonIgnore] properties below are what gets stored.
    	/// </summary>
    	[Ignore]
		public override DateTimeOffset? ReadingDateTime
    	{
    		get => readingDateTime; 

			set
			{
				readingDateTime = value;
				UpdateReadingDateTime();
			}
    	}

		[JsonIgnore]
		public TimeSpan? ReadingDateTimeOffset { get; set; }

		[JsonIgnore]
		public DateTime? ReadingDateTimeUtc { get; set; }

		/// <summary>
		/// Converts from UTC and container offset.
		/// </summary>
		/// <param name="cultureAndGlobalizationService">Culture and globalization service.</param>
		public void FromDB(ICultureAndGlobalizationService cultureAndGlobalizationService)
		{
			// Needs both columns. If either is null, the reading time is null.
			if (ReadingDateTimeUtc.HasValue && ReadingDateTimeOffset.HasValue)
				readingDateTime = cultureAndGlobalizationService.FromUtcAndOffset(ReadingDateTimeUtc.Value, ReadingDateTimeOffset.Value);
			else 
				readingDateTime = null;
		}

		private void UpdateReadingDateTime()
		{
			// Reads the field, which the setter has just assigned, so it sees the new value.
			if (readingDateTime.HasValue) {
				ReadingDateTimeUtc = readingDateTime.Value.UtcDateTime;
				ReadingDateTimeOffset = readingDateTime.Value.Offset;
			} else {
				ReadingDateTimeUtc = null;
				ReadingDateTimeOffset = null;
			}
		}

		#endregion
	}
}
