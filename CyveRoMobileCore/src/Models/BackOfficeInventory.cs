/*
 * Back-office inventory whose parts are BackOfficeInventoryPart and whose creation date is held as
 * a DateTimeOffset in JSON and as a UTC time plus offset in SQLite. Setting CreationDate refreshes
 * both stored columns. FromDB is called once the columns are loaded and rebuilds the
 * DateTimeOffset from them.
 */
using System;
using DMA.Common.Interfaces;
using DMA.Common.Models.Inventory;
using CyveRo.Mobile.Core.Helpers;
using CyveRo.Mobile.Core.Interfaces;
using Newtonsoft.Json;
using SQLite;

namespace CyveRo.Mobile.Core.Models
{
	[TypeToUrl("WSBackOfficeInventory")]
	public class BackOfficeInventory : BackOfficeInventoryMobile<BackOfficeInventoryPart>, IBusinessEntity, IDeltaSyncItem
	{
		#region Properties

		string IBusinessEntity.Id { get => base.Id; set => base.Id = value; }

		private DateTimeOffset creationDate;

		[Ignore]
		public override DateTimeOffset CreationDate
		{
			get
			{
				return creationDate;
			}

			set
			{
				creationDate = value;
				UpdateCreationDate();
			}
		}

		[JsonIgnore]
		public TimeSpan CreationDateOffset { get; set; }

		[JsonIgnore]
		public DateTime CreationDateUtc { get; set; }

		/// <summary>
		/// Converts from UTC and container offset.
		/// </summary>
		/// <param name="cultureAndGlobalizationService">Culture and globalization service.</param>
		public void FromDB(ICultureAndGlobalizationService cultureAndGlobalizationService)
		{
			// Bypasses the setter, so loading does not rewrite the stored columns.
			creationDate = cultureAndGlobalizationService.FromUtcAndOffset(CreationDateUtc, CreationDateOffset);
		}

		private void UpdateCreationDate()
		{
			// UtcDateTime shifts the time by its offset: 09:00 at +01:00 becomes 08:00, and the
			// +01:00 is kept separately.
			CreationDateUtc = CreationDate.UtcDateTime;
			CreationDateOffset = CreationDate.Offset;
		}

		/// <summary>
		/// SQLite skips this property, but since it has no [JsonIgnore], it is still read and
		/// written with the JSON.
		/// </summary>
		[Ignore]
		public InventoryReport Report { get; set; }

		#endregion

		#region Ctor

		public BackOfficeInventory() : base()
		{
		}

		#endregion
	}
}
