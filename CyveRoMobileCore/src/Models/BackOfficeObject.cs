/*
 * Plain record of a back-office item's code, designation and Id; its public Id serves
 * IBusinessEntity directly.
 */
using DMA.Common.Interfaces;

namespace CyveRo.Mobile.Core.Models
{
	public class BackOfficeObject : IBusinessEntity
	{
		#region Properties

		public string Code { get; set; }

		public string Designation { get; set; }

		public string Id { get; set; }
		#endregion
	}
}
