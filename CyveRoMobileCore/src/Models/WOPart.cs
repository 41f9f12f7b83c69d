/*
 * Back-office work-order part with a RefWO that starts empty and an Id shared with
 * IBusinessEntity.
 */
using DMA.Common.Interfaces;
using DMA.Common.Models;

namespace CyveRo.Mobile.Core.Models
{
	public class WOPart : BackOfficeResourcePart, IBusinessEntity
	{
		#region Properties

		public string RefWO { get; set; } = string.Empty;

		string IBusinessEntity.Id { get => base.Id; set => base.Id = value; }

		#endregion
	}
}
