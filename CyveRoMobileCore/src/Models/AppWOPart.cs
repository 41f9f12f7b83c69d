/*
 * A work-order part model: it adds a work-order reference to the shared resource-part base and
 * exposes the base Id and Achieved flag through IBusinessEntity and IPart.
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
	public class AppWOPart : AppResourcePart, IBusinessEntity, IPart
	{
		#region Constructor

		public AppWOPart() : base()
		{
			// Each new part gets a fresh GUID string as its Id, so a part created on the device
			// has a distinct key from the start.
			Id = Guid.NewGuid().ToString();
		}
		#endregion

		#region Properties

		public string RefWO { get; set; } = string.Empty;

		string IBusinessEntity.Id { get => base.Id; set => base.Id = value; }
		bool IPart.Achieved { get => base.Achieved; set => base.Achieved = value; }

		string IPart.Id => base.Id;

		#endregion
    }
}
