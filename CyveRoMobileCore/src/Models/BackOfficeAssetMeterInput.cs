/*
 * Asset meter input with the same split date handling as measure inputs. InputDate travels in
 * JSON. SQLite stores only InputDateUtc and InputDateOffset, which the setter keeps in step.
 * FromDB must run after loading a row to rebuild InputDate from those two columns.
 */
using System;
using DMA.Common.Interfaces;
using DMA.Common.Models;
using DMA.Common.Models.Symbol;
using DMA.Common.Services.Abstract.ComparisonService;
using CyveRo.Mobile.Core.Interfaces;
using Newtonsoft.Json;
using SQLite;

namespace CyveRo.Mobile.Core.Models
{
	public class BackOfficeAssetMeterInput : AppMeterInputMobile, IBusinessEntity, IReadableInput
	{
		#region Ctor

		public BackOfficeAssetMeterInput() : base()
		{
		}

		#endregion

		#region Properties

		public string AssetId { get; set; }

		private DateTimeOffset inputDate;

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
			// The service call rejoins the UTC time and offset into one value. Assigning the field
			// directly avoids setting the columns again.
			inputDate = cultureAndGlobalizationService.FromUtcAndOffset(InputDateUtc, InputDateOffset); 
		}

		private void UpdateInputDate()
		{
			// For a time of 10:00 at +02:00, this stores 08:00 UTC and an offset of +02:00, enough
			// to rebuild the same local time later.
			InputDateUtc = InputDate.UtcDateTime;
			InputDateOffset = InputDate.Offset;
		}

		#endregion
	}
}
