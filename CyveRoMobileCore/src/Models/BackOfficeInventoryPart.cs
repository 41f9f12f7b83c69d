/*
 * Part line of a back-office inventory, linked to its inventory by RefBackOfficeInventory, with an
 * optional reading date. For SQLite the date is split into a nullable UTC time and offset. A null
 * date is stored as two nulls, and FromDB turns the pair back into a DateTimeOffset or null.
 */
using System;
using DMA.Common.Interfaces;
using DMA.Common.Models.Inventory;
using CyveRo.Mobile.Core.Interfaces;
using Newtonsoft.Json;
using SQLite;

namespace CyveRo.Mobile.Core.Models
{
	public class BackOfficeInventoryPart : BackOfficeInventoryPartMobile, IBusinessEntity
	{
		#region Properties

		string IBusinessEntity.Id { get => base.Id; set => base.Id = value; }

		private DateTimeOffset? readingDate;

		/// <summary>
		/// The setter keeps the two stored columns in step. Reading this after loading a row gives
		/// null until FromDB has run.
		/// </summary>
		[Ignore]
		public override DateTimeOffset? ReadingDate
		{
			get
			{
				return readingDate;
			}

			set
			{
				readingDate = value;
				UpdateReadingDate();
			}
		}

		/// <summary>
		/// Indexed SQLite column holding the owning inventory's key; it starts empty rather than
		/// null.
		/// </summary>
		[Indexed]
		public string RefBackOfficeInventory { get; set; } = string.Empty;

		[JsonIgnore]
		public TimeSpan? ReadingDateOffset { get; set; }

		[JsonIgnore]
		public DateTime? ReadingDateUtc { get; set; }

		/// <summary>
		/// Converts from UTC and container offset.
		/// </summary>
		/// <param name="cultureAndGlobalizationService">Culture and globalization service.</param>
		public void FromDB(ICultureAndGlobalizationService cultureAndGlobalizationService)
		{
			// Both columns must hold values; if either is null, the reading date comes back as
			// null.
			if (ReadingDateUtc.HasValue && ReadingDateOffset.HasValue)
				readingDate = cultureAndGlobalizationService.FromUtcAndOffset(ReadingDateUtc.Value, ReadingDateOffset.Value); 
			else 
				readingDate = null;
		}

		private void UpdateReadingDate()
		{
			// A null date clears both columns, so a later FromDB also yields null.
			if (ReadingDate.HasValue) {
				ReadingDateUtc = ReadingDate.Value.UtcDateTime;
				ReadingDateOffset = ReadingDate.Value.Offset;
			} else {
				ReadingDateUtc = null;
				ReadingDateOffset = null;
			}
		}

		#endregion
	}
}
