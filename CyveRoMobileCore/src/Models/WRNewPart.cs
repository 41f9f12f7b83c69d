/*
 * New work-report part on the resource-part base. It adds a RefWR link and exposes the base Id and
 * Achieved flag through IBusinessEntity and IPart.
 */
using System;
using DMA.Common.Models;
using CyveRo.Mobile.Core.ViewModels.Common;
using SQLite;
using DMA.Common.Helpers;
using DMA.Common.Interfaces;
using DMA.Common.Models.Symbol;

namespace CyveRo.Mobile.Core.Models
{
	public class WRNewPart : AppResourcePart, IBusinessEntity, IPart
	{
		#region Constructor
		public WRNewPart():base()
		{
			// A fresh GUID string gives each new part a distinct Id before it is saved.
			Id = Guid.NewGuid().ToString();
		}
        #endregion

        #region Properties

		public string RefWR { get; set; } = string.Empty;

		string IBusinessEntity.Id { get => base.Id; set => base.Id = value; }
		bool IPart.Achieved { get => base.Achieved; set => base.Achieved = value; }

		string IPart.Id => base.Id;

		#endregion
    }
}
