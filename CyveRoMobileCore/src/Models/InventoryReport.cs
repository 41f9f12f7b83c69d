/*
 * Inventory report with InventoryReportPart lines. Its begin date is stored in SQLite as a UTC
 * time plus offset and carried in JSON as a DateTimeOffset. Setting BeginDate refreshes the stored
 * pair, and FromDB rebuilds the date after loading.
 */
using System;
using DMA.Common.Models.Inventory;
using DMA.Common.Services.Abstract.ComparisonService;
using CyveRo.Mobile.Core.Interfaces;
using Newtonsoft.Json;
using SQLite;

namespace CyveRo.Mobile.Core.Models
{
	// object belonging to the mobile app
	public class InventoryReport : InventoryReportMobile<InventoryReportPart>
	{
		#region Properties

		private DateTimeOffset beginDate;

		[Ignore]
		public override DateTimeOffset BeginDate
		{
			get
			{
				return beginDate;
			}

			set
			{
				beginDate = value;
				UpdateBeginDate();
			}
		}

		[JsonIgnore]
		public TimeSpan BeginDateOffset { get; set; }

		[JsonIgnore]
		public DateTime BeginDateUtc { get; set; }

		/// <summary>
		/// Left out of JSON. It has no [Ignore], so it is still a SQLite column and the flag is
		/// kept locally.
		/// </summary>
		[JsonIgnore]
		public bool HasSyncError { get; set; }

		/// <summary>
		/// Converts from UTC and container offset.
		/// </summary>
		/// <param name="cultureAndGlobalizationService">Culture and globalization service.</param>
		public void FromDB(ICultureAndGlobalizationService cultureAndGlobalizationService)
		{
			// Assigns the field, not the property, so the stored columns are not rewritten while
			// loading.
			beginDate = cultureAndGlobalizationService.FromUtcAndOffset(BeginDateUtc, BeginDateOffset);
		}

		private void UpdateBeginDate()
		{
			// For 10:00 at +02:00, this stores 08:00 UTC and +02:00.
			BeginDateUtc = BeginDate.UtcDateTime;
			BeginDateOffset = BeginDate.Offset;
		}

		#endregion

		#region Ctor

		public InventoryReport()
		{
		}

		#endregion
	}
}
