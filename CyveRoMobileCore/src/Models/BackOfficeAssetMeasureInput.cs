/*
 * Asset measure input whose input date is kept in two forms: a DateTimeOffset for JSON and the
 * app, and a UTC time plus offset pair for the SQLite row. Setting InputDate fills the pair.
 * FromDB rebuilds InputDate from the pair after a row is read.
 */
using System;
using DMA.Common.Models;
using Newtonsoft.Json;
using DMA.Common.Interfaces;
using CyveRo.Mobile.Core.Interfaces;
using SQLite;
using DMA.Common.Models.Symbol;

namespace CyveRo.Mobile.Core.Models
{
	public class BackOfficeAssetMeasureInput : AppMeasureInputMobile, IBusinessEntity
	{
		#region Ctor

		public BackOfficeAssetMeasureInput() : base()
		{
		}

		#endregion

		#region Properties

		public string AssetId { get; set; }

		private DateTimeOffset inputDate;

    	/// <summary>
    	/// [Ignore] keeps this out of the SQLite table, so only the Utc and Offset columns below
    	/// are stored.
    	/// </summary>
    	[Ignore]
		public override DateTimeOffset InputDate
		{ 
    		get
    		{
    			return inputDate;
    		}

    		set
    		{
    			inputDate = value;
    			UpdateInputDate();
    		}
    	}

		[JsonIgnore]
		public TimeSpan InputDateOffset { get; set; }

		[JsonIgnore]
		public DateTime InputDateUtc { get; set; }

		/// <summary>
		/// Converts from UTC and container offset.
		/// </summary>
		/// <param name="cultureAndGlobalizationService">Culture and globalization service.</param>
		public void FromDB(ICultureAndGlobalizationService cultureAndGlobalizationService)
		{
			// This writes the field rather than the setter, so loading does not rewrite the stored
			// pair. If FromDB is never called, InputDate keeps its default value.
			inputDate = cultureAndGlobalizationService.FromUtcAndOffset(InputDateUtc, InputDateOffset); 
		}

		private void UpdateInputDate()
		{
			InputDateUtc = InputDate.UtcDateTime;
			InputDateOffset = InputDate.Offset;
		}

		#endregion
	}
}
