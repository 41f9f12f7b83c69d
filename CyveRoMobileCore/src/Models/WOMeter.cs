/*
 * Work-order meter whose last update time is held as a DateTimeOffset for JSON and as a UTC time
 * plus offset for SQLite. Setting LastUpdate keeps the two columns in step. FromDB, run after a
 * row is loaded, rebuilds LastUpdate, which otherwise keeps its default value.
 */
using System;
using DMA.Common.Interfaces;
using DMA.Common.Models;
using DMA.Common.Services.Abstract.ComparisonService;
using CyveRo.Mobile.Core.Interfaces;
using Newtonsoft.Json;
using SQLite;

namespace CyveRo.Mobile.Core.Models
{
	public class WOMeter : BackOfficeWorkOrderMeterMobile, IBusinessEntity
	{
		#region Constructor

		public WOMeter()
		{
		}

		#endregion

		#region Properties

		string IBusinessEntity.Id { get => base.Id; set => base.Id = value; }

		private DateTimeOffset lastUpdate;

    	/// <summary>
    	/// [Ignore] leaves this out of the table, so only LastUpdateUtc and LastUpdateOffset are
    	/// stored.
    	/// </summary>
    	[Ignore]
		public override DateTimeOffset LastUpdate
    	{
    		get
    		{
    			return lastUpdate;
    		}

    		set
    		{
    			lastUpdate = value;
    			UpdateLastUpdate();
    		}
    	}

		[JsonIgnore]
		public TimeSpan LastUpdateOffset { get; set; }

		[JsonIgnore]
		public DateTime LastUpdateUtc { get; set; }

		/// <summary>
		/// Converts from UTC and container offset.
		/// </summary>
		/// <param name="cultureAndGlobalizationService">Culture and globalization service.</param>
		public void FromDB(ICultureAndGlobalizationService cultureAndGlobalizationService)
		{
			// Writes the field, so loading does not pass back through the setter and rewrite the
			// columns.
			lastUpdate = cultureAndGlobalizationService.FromUtcAndOffset(LastUpdateUtc, LastUpdateOffset); 
		}

		private void UpdateLastUpdate()
		{
			// For 10:00 at +02:00, this stores 08:00 UTC and +02:00.
			LastUpdateUtc = LastUpdate.UtcDateTime;
			LastUpdateOffset = LastUpdate.Offset;
		}

		#endregion
	}
}
